/*
 * At /NewMessage, for signed-in users, renders one empty element with the tag ResourceBoxView
 * through OpenElement.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Zenvafen.App.PasswordManager.Components.Pages;

[Route("/NewMessage")]
[Authorize]
public class NewMessage : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "ResourceBoxView");
        builder.CloseElement();
    }
}
