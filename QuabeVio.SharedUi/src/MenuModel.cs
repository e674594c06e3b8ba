/*
 * Declares enums for menu side, menu content type, tab style and VTab entry kind.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace QuabeVio.SharedUi.Elements
{
    public enum MenuSide { Left, Right, Top, TopLeft, Bottom, BottomLeft }
    public enum MenuContent { Text, Page, Menu }
    public enum TabStyle { Glow, Rectangle }

    public enum VTabEntryKind { Tab, Header, Divider }
}
