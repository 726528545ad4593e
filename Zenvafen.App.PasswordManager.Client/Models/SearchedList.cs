/*
 * Keeps every loaded resource in a dictionary keyed by its Id, plus a separate list of search
 * results built from it, filtered by keyword and put in a chosen order. Search rebuilds the result
 * list from the dictionary and records each hit on its source item. Sort then picks a comparison
 * from the criteria and orders the list, and SearchAndSort runs the two in that order. The
 * comparison chosen last is kept and reused by AddOrdered, so later adds, saves and re-inserts
 * land in the same order without a full re-sort. Add, save and delete keep the dictionary and the
 * list in step by Id.
 */
using Google.Protobuf.WellKnownTypes;
using Zenvafen.App.PasswordManager.Client.Proto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Zenvafen.App.PasswordManager.Client.Models;



public class SearchedList
{
    /// <summary>
    /// All resources, keyed by ResourceInfo.Id; Items may hold only a subset of them.
    /// </summary>
    public Dictionary<string, ResourceItem> SourceItems;
    public SearchCriteria Criteria;
    public List<SearchedItem> Items;
    /// <summary>
    /// Builds a new list on every read.
    /// </summary>
    public List<ResourceInfo> SourceAsResourceInfos { get => SourceItems.Values.Select(x => x.ResourceInfo).ToList(); }
    private static Timestamp MinTimestamp = Timestamp.FromDateTime(DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc));
    /// <summary>
    /// Comparison last chosen by Sort, or CreatedDesc until Sort runs; AddOrdered relies on it
    /// matching the order Items is already in.
    /// </summary>
    private Comparison<SearchedItem> CurrentSort;


    public SearchedList()
    {
        SourceItems = [];
        Criteria = new();
        Items = [];
        CurrentSort = SortByCreateDateDesc;
    }


    /// <summary>
    /// Orders by resource name, then by username on a tie; missing values count as empty strings
    /// and so come first, and String.CompareTo compares by the current culture.
    /// </summary>
    public static int SortByResourceNameAsc(SearchedItem a, SearchedItem b)
    {
        String first = a.ResourceItem?.ResourceInfo?.ResourceData?.ResourceName ?? String.Empty;
        String second = b.ResourceItem?.ResourceInfo?.ResourceData?.ResourceName ?? String.Empty;
        int nameDiff = first.CompareTo(second);

        if (nameDiff != 0) return nameDiff;

        first = a.ResourceItem?.ResourceInfo?.ResourceData?.Username ?? String.Empty;
        second = b.ResourceItem?.ResourceInfo?.ResourceData?.Username ?? String.Empty;

        return first.CompareTo(second);
    }
    /// <summary>
    /// Negating the whole result also reverses the username tie-break.
    /// </summary>
    public static int SortByResourceNameDesc(SearchedItem a, SearchedItem b)
    {
        return -1 * SortByResourceNameAsc(a, b);
    }
    /// <summary>
    /// A missing create date counts as DateTime.MinValue, so such items sort as the oldest; equal
    /// dates fall back to name and then username, ascending.
    /// </summary>
    public static int SortByCreateDateAsc(SearchedItem a, SearchedItem b)
    {
        DateTime first = a.ResourceItem?.ResourceInfo?.ResourceData?.CreateDate ?? DateTime.MinValue;
        DateTime second = b.ResourceItem?.ResourceInfo?.ResourceData?.CreateDate ?? DateTime.MinValue;
        int dateDiff = first.CompareTo(second);

        if (dateDiff != 0) return dateDiff;

        return SortByResourceNameAsc(a, b);
    }
    public static int SortByCreateDateDesc(SearchedItem a, SearchedItem b)
    {
        return -1 * SortByCreateDateAsc(a, b);
    }
    /// <summary>
    /// Equal types fall back to name only, with no username tie-break.
    /// </summary>
    public static int SortByResourceTypeAsc(SearchedItem a, SearchedItem b)
    {
        String first = a.ResourceItem?.ResourceInfo?.ResourceData?.ResourceType ?? String.Empty;
        String second = b.ResourceItem?.ResourceInfo?.ResourceData?.ResourceType ?? String.Empty;

        if (first != second) return first.CompareTo(second);

        first = a.ResourceItem?.ResourceInfo?.ResourceData?.ResourceName ?? String.Empty;
        second = b.ResourceItem?.ResourceInfo?.ResourceData?.ResourceName ?? String.Empty;

        return first.CompareTo(second);
    }
    public static int SortByResourceTypeDesc(SearchedItem a, SearchedItem b)
    {
        return -1 * SortByResourceTypeAsc(a, b);
    }



    public void SearchAndSort()
    {
        Search();
        Sort();
    }
    /// <summary>
    /// Rebuilds Items from scratch in dictionary enumeration order, so any earlier order is lost
    /// until Sort runs; resources without ResourceData are skipped and their SearchResultItem is
    /// left as it was.
    /// </summary>
    public void Search()
    {
        // Keywords are matched as literal text, so characters such as '(' need no escaping.
        Regex findRegex = new Regex(Regex.Escape(Criteria.Keywords ?? String.Empty), RegexOptions.IgnoreCase);
        Items.Clear();

        foreach (KeyValuePair<string, ResourceItem> keyValue in SourceItems)
        {
            ResourceData? resourceData = keyValue.Value.ResourceInfo?.ResourceData;
            if (resourceData is null) continue;

            SearchedItem searchedItem = new()
            {
                ResourceItem = keyValue.Value,
                UsernameMatches = findRegex.Matches(resourceData.Username),
                ResourceNotesMatches = findRegex.Matches(resourceData.ResourceNotes),
                ResourceNameMatches = findRegex.Matches(resourceData.ResourceName)
            };

            // Hits are linked back to their source item, and misses have any earlier link cleared.
            if (searchedItem.IsMatch)
            {
                keyValue.Value.SearchResultItem = searchedItem;
                Items.Add(searchedItem);
            }
            else
            {
                keyValue.Value.SearchResultItem = null;
            }
        }
    }
    public void Sort()
    {
        // An unsupported value throws before CurrentSort changes, leaving both it and Items as
        // they were.
        switch (Criteria.SortBy)
        {
            case SortBy.CreatedAsc:
                CurrentSort = SortByCreateDateAsc;
                break;
            case SortBy.CreatedDesc:
                CurrentSort = SortByCreateDateDesc;
                break;
            case SortBy.NameAsc:
                CurrentSort = SortByResourceNameAsc;
                break;
            case SortBy.NameDesc:
                CurrentSort = SortByResourceNameDesc;
                break;
            case SortBy.TypeAsc:
                CurrentSort = SortByResourceTypeAsc;
                break;
            case SortBy.TypeDesc:
                CurrentSort = SortByResourceTypeDesc;
                break;
            default:
                throw new ApplicationException($"Unsupported value in Criteria.SortBy={Criteria.SortBy}");
        }

        // List.Sort is not stable, so the tie-breakers inside each comparison are what keep
        // equal-keyed items in a repeatable order.
        Items.Sort(CurrentSort);
    }


    /// <summary>
    /// Scans for the first item that si sorts before or ties with and inserts there, returning that
    /// position. Example with CreatedDesc and dates 5, 3, 1: for si dated 4, comparing with 5 gives
    /// 1 and with 3 gives -1, so it goes in at index 1, giving 5, 4, 3, 1.
    /// </summary>
    public int AddOrdered(SearchedItem si)
    {
        int insertIndex = Items.FindIndex(x =>
            CurrentSort(si, x) <= 0);

        if (insertIndex >= 0)
        {
            Items.Insert(insertIndex, si);
            return insertIndex;
        }

        Items.Add(si);
        return Items.Count - 1;
    }
    public int AddResourceInfo(ResourceInfo resourceInfo, bool ordered = false)
    {
        ResourceItem resourceItem = new()
        {
            ResourceInfo = resourceInfo
        };

        return AddResourceItem(resourceItem, ordered);
    }
    /// <summary>
    /// Checks only the source dictionary, not the current search results.
    /// </summary>
    public bool ExistsId(string id)
    {
        return SourceItems.ContainsKey(id);
    }
    /// <summary>
    /// Null when id is not among the results or is the last one.
    /// </summary>
    public SearchedItem? NextSearchedItem(string id)
    {
        int index = Items.FindIndex(si => si.ResourceItem?.ResourceInfo?.Id == id);

        if (index < 0) return null;

        index++;
        if (index >= Items.Count) return null;

        return Items[index];
    }
    /// <summary>
    /// Returns the item after id, or the one before it when id is last. Example: with three items
    /// and id at index 2, index becomes 3, past the end, so 3 - 2 = 1 is returned; a lone item
    /// yields -1 and so null.
    /// </summary>
    public SearchedItem? NextOrPreviousSearchedItem(string id)
    {
        int index = Items.FindIndex(si => si.ResourceItem?.ResourceInfo?.Id == id);

        if (index < 0) return null;

        index++;

        if (index >= Items.Count)
        {
            index -= 2;
            if (index < 0) return null;
        }

        return Items[index];
    }
    public int AddResourceItem(ResourceItem resourceItem, bool ordered = false)
    {
        // A duplicate Id returns -1 and changes nothing, where Dictionary.Add would otherwise
        // throw; ResourceInfo must be non-null.
        if (ExistsId(resourceItem.ResourceInfo.Id))
        {
            return -1;
        }

        SearchedItem searchedItem = new()
        {
            ResourceItem = resourceItem
        };
        // The item joins Items without being matched against Criteria, so it shows whatever the
        // keywords are and has no SearchResultItem.
        SourceItems.Add(resourceItem.ResourceInfo.Id, searchedItem.ResourceItem);

        if (ordered) return AddOrdered(searchedItem); // add in an ordered fashion
        else
        {
            Items.Add(searchedItem); // just add at the end, don't order    
            return Items.Count - 1;
        }
    }

    /// <summary>
    /// Returns the item's new index in Items; an Id already in the dictionary keeps its existing
    /// entry there.
    /// </summary>
    public int SaveResourceItem(ResourceItem resourceItem)
    {
        if (!ExistsId(resourceItem.ResourceInfo.Id))
        {
            // new item

            SourceItems.Add(resourceItem.ResourceInfo.Id, resourceItem);
        }
        int index = Items.FindIndex(si => si.ResourceItem?.ResourceInfo?.Id == resourceItem.ResourceInfo.Id);

        // The existing SearchedItem is reused, keeping its match results, and re-inserted where
        // its current data now sorts under CurrentSort.
        if (index >= 0)
        {
            // item exists, remove, add ordered
            SearchedItem searchedItem = Items[index];
            Items.RemoveAt(index);
            return AddOrdered(searchedItem);
        }
        else
        {
            // just add
            SearchedItem searchedItem = new()
            {
                ResourceItem = resourceItem
            };
            return AddOrdered(searchedItem);
        }
    }

    /// <summary>
    /// Unknown ids are ignored; otherwise every result with that Id is removed, then the source
    /// entry.
    /// </summary>
    public void Delete(string id)
    {
        if (!SourceItems.ContainsKey(id)) return;

        Items.RemoveAll(si => si.ResourceItem?.ResourceInfo?.Id == id);
        SourceItems.Remove(id);
    }
}
