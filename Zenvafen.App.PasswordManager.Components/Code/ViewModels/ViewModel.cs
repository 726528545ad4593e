/*
 * Generic view model that adds a typed data model, an edit mode and a modified flag to
 * ViewModelBase. DataModelSet, AddNew, Edit, SaveIntoDataModel and Cancel move between modes and
 * keep the previous model in LastViewedDataModel so Cancel can return to it. Subclasses fill the
 * UpdateViewFromData and UpdateDataFromView hooks.
 */
using System;

namespace Zenvafen.App.PasswordManager.Components.Code.ViewModels;

/// <summary>
/// This class allows to add type-specifici Data Model
/// </summary>
/// <typeparam name="DataModelType"></typeparam>
public class ViewModel<DataModelType> : ViewModelBase where DataModelType : class, new()
{
    public DataModelType DataModel { get; set; }

    public DataModelType LastViewedDataModel { get; set; }

    public EditMode Mode { get; set; }

    public bool IsNew
    {
        get
        {
            return this.Mode == EditMode.New;
        }
    }


    public bool IsView
    {
        get
        {
            return this.Mode == EditMode.View;
        }
    }

    public bool IsEdit
    {
        get
        {
            return this.Mode == EditMode.Edit;
        }
    }

    public bool IsModified { get; set; }

    /// <summary>
    /// Throws ApplicationException when no View is registered, because logging goes through the
    /// View's ApplicationService.
    /// </summary>
    public void LogDebug(string message)
    {
        if (View == null)
        {
            throw new ApplicationException($".View is null while calling .LogDebug('{message}')");
        }

        View.App.LogDebug(message);
    }

    public virtual void UpdateViewFromData()
    {

    }

    public virtual void UpdateDataFromView()
    {

    }

    public virtual void InitNewViewModel()
    {

    }

    public virtual void DataModelSet(DataModelType dm, EditMode mode = EditMode.View)
    {
        this.Mode = mode;
        LastViewedDataModel = DataModel;
        DataModel= dm;
        UpdateViewFromData();
        IsModified = false;
    }
        

    /// <summary>
    /// With no argument the model becomes null in New mode; SaveIntoDataModel then creates a new
    /// DataModelType before writing the view back.
    /// </summary>
    public virtual void AddNew (DataModelType newDm=null)
    {
        LastViewedDataModel = DataModel;
        DataModelSet(newDm, EditMode.New);
    }

    public virtual void Edit ()
    {
        LastViewedDataModel = DataModel;
        Mode = EditMode.Edit;
        IsModified = false;
    }

    public virtual void SaveIntoDataModel() {
        if (DataModel == null)
        {
            this.LogDebug("SaveIntoDataModel() was called with DataModel==null. Creating new instance of DataModelType()");
            DataModel = new DataModelType();
        }

        UpdateDataFromView();

        IsModified = false;
        Mode = EditMode.View;
    }

    public virtual void Cancel()
    {
        // Restores the model saved by the last DataModelSet, AddNew or Edit and rereads the view
        // fields from it, dropping unsaved edits.
        DataModelSet(LastViewedDataModel, EditMode.View); 
    }
}
