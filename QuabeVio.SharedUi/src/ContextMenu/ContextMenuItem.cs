/*
 * Base for menu entries; each builds a new WPF element on request.
 */
using System.Windows;

namespace QuabeVio.SharedUi.Elements.ContextMenu;

public abstract class ContextMenuItem
{
    public abstract FrameworkElement GenerateElement();
}
