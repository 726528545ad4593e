/*
 * Copies a ResourceItem's fields into display properties for a details panel and writes edited
 * values back. UpdateViewFromData reads from DataModel with null guards and hands the secret and
 * type to the shared SecretVm. UpdateDataFromView trims the text fields, lets SecretVm update
 * itself, and copies the secret back only when a change is pending.
 */
using Microsoft.AspNetCore.Components;
using Zenvafen.App.PasswordManager.Client;
using Zenvafen.App.PasswordManager.Client.Models;
using Zenvafen.App.PasswordManager.Components.Code.ViewModels;
using Obvino.Common;

namespace Zenvafen.App.PasswordManager.Components.Code.ViewModels
{
    /// <summary>
    /// ViewModel for the Resource Details panel (PwDetails.razor).
    /// Bridges the component's [Parameter] ResourceItem with the ViewModel pattern,
    /// providing UpdateViewFromData / UpdateDataFromView for consistency.
    /// </summary>
    public class DetailsVm : ViewModel<ResourceItem>
    {
        /// <summary>
        /// Displayed resource name (read from ResourceItem.ResourceName).
        /// </summary>
        public string ResourceName { get; set; }

        /// <summary>
        /// Displayed resource type label (e.g., "Web Login").
        /// </summary>
        public string ResourceType { get; set; }

        public string Notes { get; set; }

        public string Username { get; set; }

        public SecretVm SecretVm { get; set; }

        public DetailsVm() : base()
        {
            // SecretVm is built once from the base SecurityModel, so both update methods act on
            // the same instance.
            SecretVm = new SecretVm(SecurityModel);
        }

        public override void StateChangedCascade()
        {
        }

        public override void DataModelSet(ResourceItem resourceItem, EditMode mode = EditMode.View)
        {
            base.DataModelSet(resourceItem, mode);
        }

        public override void UpdateViewFromData()
        {

            ResourceName = DataModel?.ResourceName;
            // With no DataModel, type 0 is used for the label lookup.
            ResourceType = Resource.ResourceTypes(DataModel?.ResourceType ?? 0);
            Username = DataModel?.Username;
            Notes = DataModel?.Notes;
            SecretVm.SecretPlain = DataModel?.Secret;
            SecretVm.ResourceType = DataModel?.ResourceType ?? 0;
        }

        public override void UpdateDataFromView()
        {

            // Trimming turns "  note " into "note", and null stays null. ResourceName and
            // ResourceType are not written back.
            DataModel.Notes = Notes?.Trim();
            DataModel.Username = Username?.Trim();

            // This runs first so that HasPendingSecretChange reflects the current input.
            SecretVm.UpdateDataFromView(); 
                       
            // Without a pending change, the stored secret is left as it was.
            if (SecretVm.HasPendingSecretChange )
            {
                DataModel.Secret = SecretVm.SecretPlain;                
            }
        }
    }
}
