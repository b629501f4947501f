// Stand-in for the maker's SDK (not in this project): the profile's node tree that the views walk,
// read from and written to a plain XML profile file.
using System;
using System.Collections.Generic;
using System.Xml;
using SaiNode.Schema.SD;

namespace SaiNode
{
    /// <summary>A node of the profile: a tag, its attributes and its child nodes, in file order.</summary>
    public partial class Base
    {
        readonly List<Base> m_children = new List<Base>();
        readonly Dictionary<string, string> m_attributes = new Dictionary<string, string>();

        public Base(string tag) { Tag = tag; }

        public string Tag { get; private set; }
        public Base Parent { get; private set; }
        public int NChildren { get { return m_children.Count; } }
        public IList<Base> Children { get { return m_children.AsReadOnly(); } }

        public string Name
        {
            get { return GetAttribute("Name"); }
            set { SetAttribute("Name", value); }
        }

        public Base GetChild(int index) { return m_children[index]; }

        public void AddChild(Base child)
        {
            child.Parent = this;
            m_children.Add(child);
        }

        public bool RemoveChild(Base child)
        {
            child.Parent = null;
            return m_children.Remove(child);
        }

        /// <summary>The first direct child with the tag, or null.</summary>
        public Base FindChild(string tag)
        {
            foreach (Base child in m_children)
                if (child.Tag == tag)
                    return child;
            return null;
        }

        /// <summary>The first node with the tag below this one, depth first, or null.</summary>
        public Base FindChildRecursive(string tag)
        {
            foreach (Base child in m_children)
            {
                if (child.Tag == tag)
                    return child;
                Base found = child.FindChildRecursive(tag);
                if (found != null)
                    return found;
            }
            return null;
        }

        public IEnumerable<T> Descendants<T>() where T : Base
        {
            foreach (Base child in m_children)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T below in child.Descendants<T>())
                    yield return below;
            }
        }

        public string GetAttribute(string name)
        {
            string value;
            return m_attributes.TryGetValue(name, out value) ? value : null;
        }

        public void SetAttribute(string name, string value)
        {
            if (value == null)
                m_attributes.Remove(name);
            else
                m_attributes[name] = value;
        }

        protected Guid GetGuid(string name)
        {
            string value = GetAttribute(name);
            return string.IsNullOrEmpty(value) ? Guid.Empty : new Guid(value);
        }

        protected bool GetBool(string name)
        {
            return GetAttribute(name) == "true";
        }

        protected void SetBool(string name, bool value)
        {
            SetAttribute(name, value ? "true" : "false");
        }

        public override string ToString()
        {
            return Name ?? Tag;
        }

        #region XML

        static readonly Dictionary<string, Func<Base>> s_factories = new Dictionary<string, Func<Base>>
        {
            { Profile.StaticTag, () => new Profile() },
            { Controller.StaticTag, () => new Controller() },
            { ShiftList.StaticTag, () => new ShiftList() },
            { Shift.StaticTag, () => new Shift() },
            { ControlList.StaticTag, () => new ControlList() },
            { CommandList.StaticTag, () => new CommandList() },
            { Command.StaticTag, () => new Command() },
            { AssignmentList.StaticTag, () => new AssignmentList() },
            { NodeControl.StaticTag, () => new NodeControl() },
            { ControlProgrammable.StaticTag, () => new ControlProgrammable() },
            { ControlButton.StaticTag, () => new ControlButton() },
        };

        internal static Base Read(XmlElement element)
        {
            Func<Base> factory;
            Base node = s_factories.TryGetValue(element.Name, out factory) ? factory() : new Base(element.Name);
            foreach (XmlAttribute attribute in element.Attributes)
                node.SetAttribute(attribute.Name, attribute.Value);
            foreach (XmlNode child in element.ChildNodes)
                if (child is XmlElement)
                    node.AddChild(Read((XmlElement)child));
            return node;
        }

        internal XmlElement Write(XmlDocument document)
        {
            XmlElement element = document.CreateElement(Tag);
            foreach (KeyValuePair<string, string> attribute in m_attributes)
                element.SetAttribute(attribute.Key, attribute.Value);
            foreach (Base child in m_children)
                if (!(child is NotSavedNode))
                    element.AppendChild(child.Write(document));
            return element;
        }

        #endregion
    }

    /// <summary>A node that lives in the tree while the editor runs and is left out of the file.</summary>
    public partial class NotSavedNode : Base
    {
        public NotSavedNode() : base("NotSavedNode") { }
    }
}

namespace SaiNode.Schema.SD
{
    /// <summary>The root of a profile file: its commands and the device it programs.</summary>
    public partial class Profile : Base
    {
        public const string StaticTag = "Profile";
        public Profile() : base(StaticTag) { }

        public static Profile Load(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            return (Profile)Read(document.DocumentElement);
        }

        public void Save(string path)
        {
            XmlDocument document = new XmlDocument();
            document.AppendChild(Write(document));
            document.Save(path);
        }
    }

    public partial class Controller : Base
    {
        public const string StaticTag = "Controller";
        public Controller() : base(StaticTag) { }
    }

    public partial class ShiftList : Base
    {
        public const string StaticTag = "ShiftList";
        public ShiftList() : base(StaticTag) { }

        public IEnumerable<Shift> Shifts { get { return Descendants<Shift>(); } }
    }

    /// <summary>A shift state: the commands of the device's controls while it is active.</summary>
    public partial class Shift : Base
    {
        public const string StaticTag = "Shift";
        public Shift() : base(StaticTag) { }

        public Guid Guid
        {
            get { return GetGuid("Guid"); }
            set { SetAttribute("Guid", value.ToString()); }
        }

        /// <summary>The programming of the control <paramref name="hid"/> in this shift, or null.</summary>
        public ControlProgrammable FindControl(uint hid)
        {
            foreach (ControlProgrammable control in Descendants<ControlProgrammable>())
                if (control.Hid == hid)
                    return control;
            return null;
        }
    }

    public partial class ControlList : Base
    {
        public const string StaticTag = "ControlList";
        public ControlList() : base(StaticTag) { }

        public List<NodeControl> Controls
        {
            get { return new List<NodeControl>(Descendants<NodeControl>()); }
        }
    }

    public partial class CommandList : Base
    {
        public const string StaticTag = "CommandList";
        public CommandList() : base(StaticTag) { }

        public Command Find(Guid guid)
        {
            foreach (Command command in Descendants<Command>())
                if (command.Guid == guid)
                    return command;
            return null;
        }
    }

    public partial class Command : Base
    {
        public const string StaticTag = "Command";
        public Command() : base(StaticTag) { }

        public Guid Guid
        {
            get { return GetGuid("Guid"); }
            set { SetAttribute("Guid", value.ToString()); }
        }
    }

    public partial class AssignmentList : Base
    {
        public const string StaticTag = "AssignmentList";
        public AssignmentList() : base(StaticTag) { }
    }

    /// <summary>A control of the device, known by its HID usage.</summary>
    public partial class NodeControl : Base
    {
        public const string StaticTag = "Control";
        public NodeControl() : base(StaticTag) { }
        protected NodeControl(string tag) : base(tag) { }

        public uint Hid
        {
            get { string hid = GetAttribute("Hid"); return hid == null ? 0 : Convert.ToUInt32(hid, hid.StartsWith("0x") ? 16 : 10); }
            set { SetAttribute("Hid", "0x" + value.ToString("X")); }
        }
    }

    /// <summary>A control's programming in one shift: the command it sends.</summary>
    public partial class ControlProgrammable : NodeControl
    {
        public new const string StaticTag = "Programmable";
        public ControlProgrammable() : base(StaticTag) { }
        protected ControlProgrammable(string tag) : base(tag) { }

        /// <summary>The command at <paramref name="index"/> (1: the one the control sends), or Guid.Empty.</summary>
        public Guid Command(int index)
        {
            return GetGuid(index == 1 ? "Command" : "Command" + index);
        }

        public void SetCommand(int index, Guid command)
        {
            SetAttribute(index == 1 ? "Command" : "Command" + index, command == Guid.Empty ? null : command.ToString());
        }

        public bool Programmed { get { return Command(1) != Guid.Empty; } }
    }

    public partial class ControlButton : ControlProgrammable
    {
        public new const string StaticTag = "Button";
        public ControlButton() : base(StaticTag) { }

        public bool Latchable { get { return GetBool("Latchable"); } set { SetBool("Latchable", value); } }
        public bool Latched { get { return GetBool("Latched"); } set { SetBool("Latched", value); } }
    }
}
