/*
 * Renders the /sentbox route, for authenticated users, as a single element named ResourceBoxView
 * whose FolderType attribute is "S".
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Zenvafen.App.PasswordManager.Components.Code;

namespace Zenvafen.App.PasswordManager.Components.Pages
{
    [Route("/sentbox")]
    [Authorize]
    public class Sentbox : ObvinoComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "ResourceBoxView");
            builder.AddAttribute(1, "FolderType", "S");
            builder.CloseElement();
        }
        public int ButtonClicked { get; set; }
        public string Text { get; set; } = "????";
        public string ButtonText { get; set; } = "Click Me";
        /// <summary>
        /// Each call bumps ButtonClicked and rewrites both texts; after two calls, Text is "Awesome
        /// x 2" and ButtonText is "Click Me Again".
        /// </summary>
        void ButtonOnClick()
        {
            ButtonClicked += 1;
            Text = $"Awesome x {ButtonClicked}";
            ButtonText = "Click Me Again";
        }
    }    
}
