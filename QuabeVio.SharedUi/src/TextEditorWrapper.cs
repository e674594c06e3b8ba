using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements;

/// <summary>
/// Makes a TextBlock's text selectable and copyable through WPF's internal text editor, the one
/// TextBox uses; WPF offers no public way to attach it, so it is reached by reflection.
/// </summary>
internal sealed class TextEditorWrapper
{
    private static readonly Type EditorType =
        typeof(FrameworkElement).Assembly.GetType("System.Windows.Documents.TextEditor")!;
    private static readonly Type ContainerType =
        typeof(FrameworkElement).Assembly.GetType("System.Windows.Documents.ITextContainer")!;
    private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;

    private readonly object _editor;

    private TextEditorWrapper(object textContainer, FrameworkElement uiScope)
    {
        _editor = Activator.CreateInstance(EditorType, Hidden, null, [textContainer, uiScope, false], null)!;
    }

    /// <summary>Registers the editor's commands (copy, select all, selection keys) for the control type.</summary>
    public static void RegisterCommandHandlers(Type controlType, bool acceptsRichContent, bool readOnly, bool registerEventListeners)
    {
        EditorType.GetMethod("RegisterCommandHandlers", BindingFlags.Static | BindingFlags.NonPublic, null,
                [typeof(Type), typeof(bool), typeof(bool), typeof(bool)], null)!
            .Invoke(null, [controlType, acceptsRichContent, readOnly, registerEventListeners]);
    }

    /// <summary>A read-only editor over the text block's own text.</summary>
    public static TextEditorWrapper CreateFor(TextBlock textBlock)
    {
        var container = typeof(TextBlock).GetProperty("TextContainer", Hidden)!.GetValue(textBlock)!;
        var wrapper = new TextEditorWrapper(container, textBlock);
        EditorType.GetProperty("IsReadOnly", Hidden)!.SetValue(wrapper._editor, true);
        EditorType.GetProperty("TextView", Hidden)!.SetValue(wrapper._editor, ContainerType.GetProperty("TextView")!.GetValue(container));
        return wrapper;
    }
}
