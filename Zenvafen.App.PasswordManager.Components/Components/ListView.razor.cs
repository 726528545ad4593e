/*
 * Lists the folder's search results in a MudTable and links a row choice to the details view
 * model. A row click or a selection change puts the chosen resource into DetailsVm in view mode.
 * Search, cancel and sort clicks are handed to App. The controller can restore the table's
 * selection with SetSelectedItem. The row class function marks the selected row with the
 * "selected" class.
 */
using Microsoft.AspNetCore.Authorization;
using MudBlazor;
using Zenvafen.App.PasswordManager.Client.Models;
using Zenvafen.App.PasswordManager.Components.Code;
using Zenvafen.App.PasswordManager.Components.Code.ViewModels;

namespace Zenvafen.App.PasswordManager.Components.Components
{
    [Authorize]
    public partial class ListView : ObvinoComponent<MainScreenView>
    {
        /// <summary>
        /// Stays -1 until SelectedRowClassFunc finds the selected row, and then keeps the last row
        /// number it found.
        /// </summary>
        int selectedRowNumber = -1;

        /// <summary>
        /// Picks singular or plural text, so a count of 1 gives "1 item" and a count of 0 gives "0
        /// items".
        /// </summary>
        public string RecordCountString => App.Context.Folder.Searched.Items.Count == 1
            ? "1 item"
            : $"{App.Context.Folder.Searched.Items.Count} items";

        public string SelectedItemResourceName
        {
            get
            {
                SearchedItem? si = mudTable?.SelectedItem;
                // Returns fixed text instead of throwing: "SelectedItem is null" when there is no
                // table or no selection, and "null" when any link from the item to the resource
                // name is missing.
                return si == null ? "SelectedItem is null" : si.ResourceItem?.ResourceInfo?.ResourceData?.ResourceName ?? "null";
            }
        }

        /// <summary>
        /// Controller calls this when a foldered item is significantly modified
        /// and it is required that SelectedItem gets updated.
        /// This is required because the app's controller only replaces the contents
        /// of App.Context.Folder.Searched collection, so it has the effect of clearing the
        /// SelectedItem value of the MudTable.
        /// </summary>
        public void SetSelectedItem(SearchedItem si)
        {
            // Does nothing when the table is not yet set.
            if (mudTable == null)
                return;

            mudTable.SelectedItem = si;
        }

        /// <summary>
        /// The cast throws if ViewModel is not a ListVm.
        /// </summary>
        public ListVm Vm => (ListVm)ViewModel!;

        public override void StateChangedCascade()
        {
            StateChanged();
        }


        protected override bool ShouldRender()
        {
            return true;
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }

        void SelectedValueChanged(ResourceItem ri)
        {
            LogInfo("================================================ SelectedValueChanged() ================================================ ");

            // Sets view mode before the comparison, so even choosing the same item again leaves
            // edit mode.
            Vm.DetailsVm.Mode = EditMode.View;
            // The model is replaced only when the chosen resource differs from the one already
            // shown.
            if (Vm.DetailsVm.DataModel != ri)
            {
                LogInfo("SELECTED VCH - change!!! - ViewItem != mi ");
                Vm.DetailsVm.DataModelSet(ri, EditMode.View);
            }
            else
            {
                LogInfo("SELECTED VCH - no change - (ViewItem == ri) ");
            }
        }


        async Task SearchClick(string debouncedText)
        {
            // Used only for the log line, which shows whether the debounced text matches the
            // keywords already held in the context.
            string hMatch = App.Context.Folder.Searched.Criteria.Keywords == debouncedText
                ? "=="
                : "<>";
            LogInfo($"**** SearchClick **** {hMatch}(Ctx='{App.Context.Folder.Searched.Criteria.Keywords}',Db='{debouncedText}')");
            App.DoSearchClick();
        }

        async Task SearchCancelClick()
        {
            App.DoSearchCancelClick();
        }

        public void SortByClick(SortBy sortBy)
        {
            App.DoSortClick(sortBy);
        }

        MudTable<SearchedItem> mudTable;

        void TestClick(EventArgs e)
        {
            LogInfo("**** TestClick - start ****");
            LogInfo("**** TestClick - end ****");
        }

        void RowClickEvent(TableRowClickEventArgs<SearchedItem> args)
        {
            LogInfo("Row has been clicked");
            // When the row has no item, null is passed on as the chosen resource.
            SelectedValueChanged(args.Item?.ResourceItem);
        }


        private string SelectedRowClassFunc(SearchedItem element, int rowNumber)
        {
            LogInfo($"SelectedRowClassFunc(...,rowNumber={rowNumber}");
            // On a match, records the row number and returns the CSS class for the highlight; any
            // other row gets no class.
            if (mudTable.SelectedItem != null && mudTable.SelectedItem.Equals(element))
            {
                selectedRowNumber = rowNumber;
                LogInfo($"Selected Row: {rowNumber}");
                return "selected";
            }
            else
            {
                return string.Empty;
            }

        }
    }
}
