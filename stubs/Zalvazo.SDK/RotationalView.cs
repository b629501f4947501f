// Stand-in for the maker's SDK and the host's strings (not in this project): what the rotational view
// uses besides the cells and the button: its exceptions, the generic button's event, font and profile
// helpers, the shift-state and fallback parts of the profile tree, and the host's strings by key.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using SaiNode;
using SaiNode.Schema.SD;
using Zalvazo.CustomArgs;

namespace Zalvazo.Exceptions
{
    public class GeneralException : Exception
    {
        public GeneralException(string message) : base(message) { }
    }

    public class ViewFailedException : Exception
    {
        public ViewFailedException(string message) : base(message) { }
    }

    public class ViewConfigFileNotFoundException : Exception
    {
        public ViewConfigFileNotFoundException(string message) : base(message) { }
    }
}

namespace Zalvazo.CustomArgs
{
    public class GenericViewButtonEventArgs : EventArgs
    {
        public GenericViewButtonEventArgs(Zalvazo.CustomButton.CustomButton button) { Button = button; }
        public Zalvazo.CustomButton.CustomButton Button { get; private set; }
    }
}

namespace Zalvazo.Interfaces
{
    public partial interface IProfileEvents
    {
        ProfileEvent<GenericViewButtonEventArgs> GenericViewButton { get; }
    }
}

namespace Zalvazo.ProfileEvents
{
    using Zalvazo.Interfaces;

    public static partial class EventsInstance
    {
        partial class Hub
        {
            public ProfileEvent<GenericViewButtonEventArgs> GenericViewButton { get; } = new ProfileEvent<GenericViewButtonEventArgs>();
        }
    }
}

namespace Zalvazo.Helpers
{
    public static partial class GeneralHelpers
    {
        /// <summary>The style itself when the font's family has it, else the nearest style the family has.</summary>
        public static FontStyle CheckAndSetSupportedFontStyle(Font font, FontStyle style)
        {
            FontStyle lines = style & (FontStyle.Underline | FontStyle.Strikeout);
            FontStyle[] tries = { style, style & ~FontStyle.Italic, style & ~FontStyle.Bold, lines, FontStyle.Bold | lines, FontStyle.Italic | lines, FontStyle.Bold | FontStyle.Italic | lines };
            foreach (FontStyle tried in tries)
                if (font.FontFamily.IsStyleAvailable(tried))
                    return tried;
            return font.Style;
        }
    }
}

namespace Zalvazo.ProfileControl
{
    public static partial class ProfileOperations
    {
        /// <summary>The hids of the buttons that select a shift state; null without a shift list.</summary>
        public static List<uint> GetShiftSelectionButtonList(ShiftList shiftList)
        {
            if (shiftList == null)
                return null;
            shiftList.UpdateShiftButtonList();
            return new List<uint>(shiftList.ShiftButtons);
        }

        public static Command FindCommand(CommandList commandList, Guid guid)
        {
            return commandList == null ? null : commandList.Find(guid);
        }
    }
}

namespace SaiNode.Schema.SD
{
    /// <summary>The shift states in file order; each may name the button that selects it (attribute ShiftButton).</summary>
    public partial class ShiftList : IEnumerable<Base>
    {
        List<uint> m_shiftButtons = new List<uint>();

        /// <summary>The selecting buttons as of the last UpdateShiftButtonList.</summary>
        public List<uint> ShiftButtons { get { return m_shiftButtons; } }

        public void UpdateShiftButtonList()
        {
            List<uint> buttons = new List<uint>();
            foreach (Shift shift in Shifts)
            {
                string hid = shift.GetAttribute("ShiftButton");
                if (!string.IsNullOrEmpty(hid))
                    buttons.Add(Convert.ToUInt32(hid, 16));
            }
            m_shiftButtons = buttons;
        }

        public IEnumerator<Base> GetEnumerator() { return Children.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class ControlProgrammable
    {
        /// <summary>The same control in the first shift state, which a control of a later shift state falls back to; else null.</summary>
        public ControlProgrammable RoleFallbackEndPoint
        {
            get
            {
                Base shift = Parent;
                while (shift != null && !(shift is Shift))
                    shift = shift.Parent;
                ShiftList shifts = shift == null ? null : shift.Parent as ShiftList;
                if (shifts == null)
                    return null;
                foreach (Shift first in shifts.Shifts)
                    return first == shift ? null : first.FindControl(Hid);
                return null;
            }
        }
    }
}

namespace Pr0fileEditorForms
{
    public static partial class Localize
    {
        public static string RotationalView { get { return "Rotational View"; } }
        public static string Sensitivity { get { return "Sensitivity"; } }
        public static string Pov { get { return "POV"; } }
        public static string SaveAs { get { return "Save As"; } }
        public static string Profile { get { return "Profile"; } }
        public static string Activate { get { return "Activate"; } }
        public static string ActivateProfile { get { return "Activate Profile"; } }
        public static string LoadedProfile { get { return "Loaded profile"; } }
        public static string ToolStrip_Save { get { return "&Save"; } }
        public static string ToolStrip_Open { get { return "&Open"; } }
        public static string ToolStrip_New { get { return "&New"; } }
        public static string ToolStrip_SaveAs { get { return "Save &As"; } }
        public static string ToolStrip_TestProfile { get { return "&Test Profile"; } }
        public static string ToolStrip_Views { get { return "&Views"; } }

        static readonly ResourceManager s_resourceManager = new StringsByKey();

        /// <summary>The strings by key (the name of the string), as view configurations name them.</summary>
        public static ResourceManager ResourceManager { get { return s_resourceManager; } }

        class StringsByKey : ResourceManager
        {
            public override string GetString(string name, CultureInfo culture)
            {
                PropertyInfo property = typeof(Localize).GetProperty(name, BindingFlags.Public | BindingFlags.Static);
                return property == null || property.PropertyType != typeof(string) ? null : (string)property.GetValue(null, null);
            }

            public override string GetString(string name)
            {
                return GetString(name, CultureInfo.CurrentUICulture);
            }
        }
    }
}
