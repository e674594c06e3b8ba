/*
 * Shows a vertically scrolling list of fixed-height rows and creates row controls only for the
 * entries inside the viewport. Callers supply the entry count, a render callback and an optional
 * filter, and entries are addressed by their unfiltered index. UpdateVirtualizer rebuilds the
 * filtered index map, sizes the scroll content and places visible rows by top margin. Rows that
 * scroll out are collapsed and reused for newly visible entries. Selection changes, scrolling,
 * loading and FilterUpdated all end in UpdateVirtualizer.
 */
using System.Windows;
using System.Windows.Controls;
using QuabeVio.SharedUi.Elements.Tabs;

namespace QuabeVio.SharedUi.Elements;

/// <summary>
/// Interaction logic for VirtualList.xaml
/// </summary>
public partial class VirtualList : UserControl
{
    /// <summary>
    /// RenderedEntries - A dictionary that lists all of the rendered entries by their ID.
    /// </summary>
    internal Dictionary<int, VirtualListItem> RenderedEntries = new();

    /// <summary>
    /// EntryHeight - A double describing the height in pixels of a single entry.
    /// </summary>
    public double EntryHeight = 45;

    /// <summary>
    /// GetEntryCount - A callback used to get the amounts of entries in the menu.
    /// </summary>
    public Func<int>? GetEntryCount;

    /// <summary>
    /// RenderEntry - A callback used to populate a cell if it were to be rendered.
    /// </summary>
    public Action<VirtualListItem>? RenderEntry;

    public Func<int, bool>? FilterEntry;

    public string EmptyText;

    public Action? SelectedEntryChanging;
    public Action? SelectedEntryChanged;
    
    private int _selectedEntryIndex = -1;

    public int SelectedEntryIndex
    {
        get => _selectedEntryIndex;
        set
        {
            var filteredValue = value;

            // The value -2 selects the first entry that passes FilterEntry, and falls back to -1
            // if none does. This path needs both GetEntryCount and FilterEntry to be set.
            if (filteredValue is -2)
            {
                for (var i = 0; i < GetEntryCount!(); i++)
                {
                    if (FilterEntry!(i))
                    {
                        filteredValue = i;
                        break;
                    }
                }
            }
            
            if (filteredValue is -2)
            {
                filteredValue = -1;
            }
                
            if (_selectedEntryIndex == filteredValue)
                return;

            // SelectedEntryChanging is raised only when an earlier selection exists.
            // SelectedEntryChanged is raised later by UpdateVirtualizer when the new index is not
            // -1.
            if (_selectedEntryIndex is not -1)
            {
                SelectedEntryChanging?.Invoke();
            }

            _selectedEntryIndex = filteredValue;
            UpdateVirtualizer(true, true);
        }
    }

    public VirtualList()
    {
        InitializeComponent();
    }

    private void UpdateEmptyState(int visibleCount)
    {
        if (emptyText is null)
        {
            return;
        }

        // The message is shown only when no entry passes the filter and EmptyText is not empty.
        if (visibleCount > 0 || string.IsNullOrEmpty(EmptyText))
        {
            emptyText.Visibility = Visibility.Collapsed;
            return;
        }

        emptyText.Text = EmptyText;
        emptyText.Visibility = Visibility.Visible;
    }

    public void UpdateVirtualizer(bool invalidateRenderedEntries = true, bool animate = false, bool reloadSelected = true)
    {
        if (GetEntryCount is null || RenderEntry is null)
        {
            return;
        }
        
        var amountOfEntries = GetEntryCount();

        // Maps each unfiltered index that passes the filter to its row position. For example, with
        // 5 entries where only 0, 2 and 4 pass, the map is {0:0, 2:1, 4:2} and the content is 3 ×
        // 45 = 135 pixels tall.
        var ids = new Dictionary<int, int>();
        
        for (int i = 0; i < amountOfEntries; i++)
        {
            if (FilterEntry is null || FilterEntry(i))
            {
                ids.Add(i, ids.Count);
            }
        }

        content.Height = ids.Count * EntryHeight;
        UpdateEmptyState(ids.Count);

        // Calculate bounds
        var top = Math.Max(0, scrollViewer.VerticalOffset);
        var bottom = scrollViewer.VerticalOffset + scrollViewer.ViewportHeight;

        // Based upon the scroll, get the entries to render.
        var start = (int)Math.Floor(top / EntryHeight);
        // Continuing the example, an offset of 45 and a viewport of 60 give top 45 and bottom 105.
        // That makes start 1 and end min(3, ceil(105/45)) = 3, so entries 2 and 4 are placed at
        // margins 45 and 90.
        var end = Math.Min(ids.Count, (int)Math.Ceiling(bottom / EntryHeight));

        if (start > end)
        {
            return;
        }
        
        var renderedIds = ids.Keys.ToList().GetRange(start, end - start).ToList();
        
        foreach (var id in renderedIds)
        {
            var offset = ids[id];

            // Get the existing entry where applicable.
            if (RenderedEntries.ContainsKey(id))
            {
                var entry = RenderedEntries[id];
                entry.Index = id;
                entry.Visibility = Visibility.Visible;
                entry.Margin = new Thickness(0, offset * EntryHeight, 0, 0);
                
                entry.SetSelectionState(id == SelectedEntryIndex, animate);
                
                if (invalidateRenderedEntries)
                {
                    RenderEntry(entry);
                }
            }
            else if (RenderedEntries.Any(x => !renderedIds.Contains(x.Key)))
            {
                var replacementArr = RenderedEntries
                    .First(x => !renderedIds.Contains(x.Key));

                var replacement = replacementArr.Key;

                var data = RenderedEntries[replacement];
                RenderedEntries.Remove(replacement);
                RenderedEntries.Add(id, data);
                data.Index = id;

                data.Visibility = Visibility.Visible;
                data.Margin = new Thickness(0, offset * EntryHeight, 0, 0);
                
                data.SetSelectionState(id == SelectedEntryIndex, animate);
                
                RenderEntry(data);
            }
            else
            {
                var entry = new VirtualListItem()
                {
                    parent = this
                };

                content.Children.Add(entry);
                RenderedEntries.Add(id, entry);

                entry.Index = id;

                entry.VerticalAlignment = VerticalAlignment.Top;
                entry.Margin = new Thickness(0, offset * EntryHeight, 0, 0);

                // The handler reads entry.Index when the click happens, so a reused row selects
                // the entry it currently shows.
                entry.OnClicked = () =>
                {
                    SelectedEntryIndex = entry.Index;
                };

                entry.SetSelectionState(id == SelectedEntryIndex, animate);
                
                RenderEntry(entry);
            }
        }

        // Rows not reused in this pass stay in RenderedEntries under their old ids and are
        // collapsed until needed again.
        foreach (var item in RenderedEntries!.Where(x => !renderedIds.Contains(x.Key)).Select(x => x.Value))
        {
            item.Visibility = Visibility.Collapsed;
        }
        
        if (invalidateRenderedEntries && reloadSelected && SelectedEntryIndex != -1)
        {
            SelectedEntryChanged?.Invoke();
        }
    }

    /// <summary>
    /// Rebuilds and re-renders the rows without animation and without raising SelectedEntryChanged.
    /// </summary>
    public void FilterUpdated()
    {
        UpdateVirtualizer(true, false, false);
    }

    /// <summary>
    /// On scroll, rows that still show the same entry keep their content. Only reused or new rows
    /// are rendered.
    /// </summary>
    private void OnScroll(object sender, ScrollChangedEventArgs e)
    {
        UpdateVirtualizer(false);
    }

    private void OnLoad(object sender, RoutedEventArgs e)
    {
        UpdateVirtualizer();
    }
}
