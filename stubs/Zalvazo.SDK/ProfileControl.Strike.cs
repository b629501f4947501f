// Stand-in for the maker's SDK (not in this project): the profile being edited (ProfileParts, set by the host)
// and the operations the Strike 7 command-icons page calls on it: commands, controls' roles, and the pictures
// (blasts) of commands, kept in the profile as <BlastList><Blast Guid="..." Data="base64 PNG"/></BlastList>.
// Every change is broadcast on ControlDataChange with the changed command or control.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using SaiNode;
using SaiNode.Schema.SD;
using Zalvazo.CustomArgs;

namespace Zalvazo.ProfileControl
{
    /// <summary>The profile being edited and its parts.</summary>
    public static partial class ProfileOperations
    {
        const string BlastListTag = "BlastList";
        const string BlastTag = "Blast";

        static Profile CurrentProfile { get { return ProfileParts.Instance.Profile; } }

        static void Changed(object data)
        {
            Zalvazo.ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(data));
        }

        /// <summary>The commands of the profile, in file order.</summary>
        public static List<Command> GetAllCommands()
        {
            return CurrentProfile == null ? new List<Command>() : new List<Command>(CurrentProfile.Descendants<Command>());
        }

        /// <summary>The profile's command with the Guid, or null.</summary>
        public static Command FindCommand(Guid guid)
        {
            if (guid == Guid.Empty)
                return null;
            return GetAllCommands().Find(c => c.Guid == guid);
        }

        public static void AssignCommandToButton(ControlButton button, Command command)
        {
            button.SetCommand(1, command.Guid);
            button.RoleType = PersistRole.EnumRoleType.Programmed;
            Changed(button);
        }

        public static void SetControlToUnprogrammed(ControlProgrammable control)
        {
            control.SetCommand(1, Guid.Empty);
            control.RoleType = PersistRole.EnumRoleType.Unprogrammed;
            Changed(control);
        }

        /// <summary>The control takes the command of the same control in the first shift state.</summary>
        public static void SetControlToFallback(ControlProgrammable control)
        {
            control.SetCommand(1, Guid.Empty);
            control.RoleType = PersistRole.EnumRoleType.Fallback;
            Changed(control);
        }

        static Base FindBlast(Guid blast)
        {
            Base list = CurrentProfile == null ? null : CurrentProfile.FindChild(BlastListTag);
            if (list == null || blast == Guid.Empty)
                return null;
            foreach (Base node in list.Children)
                if (node.GetAttribute("Guid") == blast.ToString())
                    return node;
            return null;
        }

        /// <summary>The picture kept under the Guid, or null.</summary>
        public static Bitmap GetBitmapFromBlast(Guid blast)
        {
            Base node = FindBlast(blast);
            if (node == null)
                return null;
            return new Bitmap(new MemoryStream(Convert.FromBase64String(node.GetAttribute("Data"))));
        }

        /// <summary>The picture of the command with the Guid, or null.</summary>
        public static Bitmap GetBitmapAssociatedWithCommand(Guid command)
        {
            Command found = FindCommand(command);
            return found == null ? null : GetBitmapFromBlast(found.Icon);
        }

        /// <summary>Keeps the picture in the profile and makes it the command's icon; no command, nothing done.</summary>
        public static void AssignImageToCommand(Command command, Bitmap image)
        {
            if (command == null || image == null || CurrentProfile == null)
                return;
            Base list = CurrentProfile.FindChild(BlastListTag);
            if (list == null)
            {
                list = new Base(BlastListTag);
                CurrentProfile.AddChild(list);
            }
            Base blast = new Base(BlastTag);
            Guid guid = Guid.NewGuid();
            blast.SetAttribute("Guid", guid.ToString());
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                blast.SetAttribute("Data", Convert.ToBase64String(stream.ToArray()));
            }
            list.AddChild(blast);
            command.Icon = guid;
            Changed(command);
        }

        /// <summary>The command no longer has an icon; its picture stays in the profile.</summary>
        public static void RemoveBlastFromCommand(Command command)
        {
            command.Icon = Guid.Empty;
            Changed(command);
        }

        /// <summary>Drops the picture from the profile unless a command still uses it; true when dropped.</summary>
        public static bool TryRemoveBlastFromBlastList(Guid blast)
        {
            Base node = FindBlast(blast);
            if (node == null || GetAllCommands().Exists(c => c.Icon == blast))
                return false;
            return node.Parent.RemoveChild(node);
        }
    }
}

namespace SaiNode.Schema.SD
{
    public partial class PersistRole
    {
        public enum EnumRoleType
        {
            Unprogrammed,
            Programmed,
            Fallback,
            Auto
        }
    }

    public partial class AssignmentList
    {
        /// <summary>The shift state's buttons; null for a control that is not a button.</summary>
        public IEnumerator<ControlButton> GetEnumerator()
        {
            foreach (Base child in Children)
                yield return child as ControlButton;
        }
    }

    public partial class Command
    {
        /// <summary>The Guid of the command's picture in the profile's blast list, or Guid.Empty.</summary>
        public Guid Icon
        {
            get { return GetGuid("Icon"); }
            set { SetAttribute("Icon", value == Guid.Empty ? null : value.ToString()); }
        }
    }

    public partial class ControlProgrammable
    {
        /// <summary>The control's role; without one, Programmed when it has a command, else Unprogrammed.</summary>
        public PersistRole.EnumRoleType RoleType
        {
            get
            {
                string role = GetAttribute("Role");
                if (role != null)
                    return (PersistRole.EnumRoleType)Enum.Parse(typeof(PersistRole.EnumRoleType), role);
                return Command(1) == Guid.Empty ? PersistRole.EnumRoleType.Unprogrammed : PersistRole.EnumRoleType.Programmed;
            }
            set { SetAttribute("Role", value.ToString()); }
        }
    }
}
