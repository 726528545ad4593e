/*
 * Lays out the main screen as a two-pane splitter with a list pane on the left and a details pane
 * on the right. Each pane is bound to the matching child view model of MainScreenVm. On
 * initialization the view registers itself with App together with FolderPath, and
 * StateChangedCascade pushes a refresh down to both child view models. The splitter width is bound
 * two-way to State.PersistentState.ListWidth. A separate set of mouse handlers turns pointer
 * movement into a divider width and hands it to App.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Google.Protobuf.Collections;
using Obvino.Common;
using Obvino.Common.Client.Misc;
using Microsoft.AspNetCore.Authorization;
using Zenvafen.App.PasswordManager.Client.Models;
using Zenvafen.App.PasswordManager.Client.Proto;
using Zenvafen.App.PasswordManager.Components.Code;
using Zenvafen.App.PasswordManager.Components.Code.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using MudExtensions;

namespace Zenvafen.App.PasswordManager.Components.Components;

[Authorize]
public class MainScreenView : ObvinoComponentBase
{
    private readonly DebounceHelper debouncer = new();
    private MudExtensions.MadSplitter _splitter;

    private MudBlazor.Color _color;
    private double _percentage = 50;
    private double _sensitivity = 0.1;

    public ListView ListView;
    public DetailsView DetailsView;

    /// <summary>
    /// Uses a direct cast, so a ViewModel of any other type throws InvalidCastException on first
    /// access.
    /// </summary>
    public MainScreenVm Vm => (MainScreenVm)ViewModel;

    public string FolderPath { get; set; } = null!;

    public string ResizingStyle => $"width: {State.LeftMenuWidth}px; max-width: {State.LeftMenuWidth}px; min-width: {State.LeftMenuWidth}px;";

    private async Task SelectedMessageChangedHandler(ResourceInfo selectedMessage)
    {
    }

    #region Methods Events

    /// <summary>
    /// Records the drag origin and the width at that moment. The pointer's page X is rounded by
    /// Convert.ToInt32 to the nearest integer, with exact halves going to the even value.
    /// </summary>
    private void MainDividerMouseDown(MouseEventArgs e)
    {
        State.MainDivider.IsDrag = true;
        State.MainDivider.StartX = Convert.ToInt32(e.PageX);
        State.MainDivider.StartWidth = State.LeftMenuWidth;
    }

    private void LayoutMouseMove2(MouseEventArgs e)
    {
    }

    private void LayoutMouseMove(MouseEventArgs e)
    {
        if (State.MainDivider.IsDrag)
        {
            // The new width is the starting width plus the horizontal distance moved. For example,
            // StartWidth 300, StartX 400 and PageX 450 give 350. Moving left gives a negative
            // delta and a narrower pane.
            var width = State.MainDivider.StartWidth + Convert.ToInt32(e.PageX) - State.MainDivider.StartX;
            LogInfo($"LayoutMouseMove(MAIN DIVIDER), old LeftMenuWidth={State.LeftMenuWidth}, newWith={width})");
            App.DoSetMessageListWidth(width);
            LogInfo($"LayoutMouseMove(MAIN LEFT DIVIDER), new LeftMenuWidth={State.LeftMenuWidth})");
        }
    }

    private void LayoutMouseUp(MouseEventArgs e)
    {
        State.MainDivider.IsDrag = false;
    }

    /// <summary>
    /// Treats leaving the layout as releasing the button, so a drag cannot stay active once the
    /// pointer exits. Passing null works because LayoutMouseUp ignores its argument.
    /// </summary>
    private void LayoutMouseLeave()
    {
        LayoutMouseUp(null);
    }
    #endregion


    /// <summary>
    /// Refreshes this view first, then each child view model that exists, skipping any that is
    /// null.
    /// </summary>
    public override void StateChangedCascade()
    {
        StateChanged();
        Vm.ListVm?.StateChangedCascade();
        Vm.DetailsVm?.StateChangedCascade();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Awaited after the base, so registration with App happens only once base initialization
        // has completed.
        await App.RegisterMainScreenView(this, FolderPath);
    }

    /// <summary>
    /// Sequence numbers are fixed literals the renderer uses to diff successive renders, so keep
    /// them unique and unchanged when editing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Elevation", 0);
        builder.AddComponentParameter(2, "Class", "d-flex align-stretch flex-grow-1 gap-0");
        builder.AddComponentParameter(3, "Style", "height:100%;");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MadSplitter>(5);
            paper.AddComponentParameter(6, "EnableSlide", true);
            paper.AddComponentParameter(7, "EnableMargin", false);
            paper.AddComponentParameter(8, "Sensitivity", _sensitivity);
            paper.AddComponentParameter(9, "BarStyle", "width:2px !important; background-color: #dee2e6 !important; margin-left: 8px; margin-right: 10px; margin-top:2px; margin-bottom: 2px;");
            paper.AddComponentParameter(10, "Height", "100%");
            paper.AddComponentParameter(11, "Bordered", false);
            paper.AddComponentParameter(12, "Dimension", State.PersistentState.ListWidth);
            // Writes the splitter's new dimension back into state, so the next render passes in
            // the dragged value rather than the old one.
            paper.AddComponentParameter(13, "DimensionChanged", EventCallback.Factory.Create<double>(this, value => State.PersistentState.ListWidth = value));
            paper.AddAttribute(14, "StartContent", (RenderFragment)(start =>
            {
                start.OpenElement(15, "div");
                start.AddAttribute(16, "Class", "pb-0 d-flex flex-1 mr-1");
                start.AddAttribute(17, "Style", "background:" + Colors.BlueGray.Lighten5 + "; height:100%; overflow: hidden;");
                start.OpenComponent<ListView>(18);
                start.AddComponentParameter(19, "ViewModel", Vm.ListVm);
                start.AddComponentParameter(20, "Parent", this);
                // ListView and DetailsView are set only once the child components have rendered,
                // so both are null before that.
                start.AddComponentReferenceCapture(21, value => this.ListView = (ListView)value);
                start.CloseComponent();
                start.CloseElement();
            }));
            paper.AddAttribute(22, "EndContent", (RenderFragment)(end =>
            {
                end.OpenElement(23, "div");
                end.AddAttribute(24, "Class", "pb-0 d-flex flex-1 ml-2");
                end.AddAttribute(25, "Style", "background:" + Colors.Gray.Lighten5 + "; height:100%;");
                end.OpenComponent<DetailsView>(26);
                end.AddComponentParameter(27, "ViewModel", Vm.DetailsVm);
                end.AddComponentParameter(28, "Parent", this);
                end.AddComponentReferenceCapture(29, value => this.DetailsView = (DetailsView)value);
                end.CloseComponent();
                end.CloseElement();
            }));
            paper.AddComponentReferenceCapture(30, value => _splitter = (MadSplitter)value);
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
