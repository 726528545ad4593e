namespace Zenvafen.App.PasswordManager.Components.Code
{
    public class ApplicationState
    {
        public string SearchString { get; set; }
        public float ColumnWidth { get; set; }
        public float LeftMenuWidth { get; set; }
        public int PageIndex { get; set; }
        public float ListWidth { get; set; }
        public float ListHeight { get; set; }
        public float FirstItemHeight { get; set; }
        public DividerState MainDivider { get; set; }
        public PersistentState PersistentState { get; set; }

        /// <summary>
        /// Constructor for ApplicationState class
        /// </summary>
        public ApplicationState()
        {
            // Starting widths before any dragging; PageIndex of -1 marks that no page has been
            // chosen yet.
            ColumnWidth = 270.0f; 
            LeftMenuWidth = 700.0f;

            MainDivider = new DividerState();
            PersistentState = new PersistentState();

            PageIndex = -1;
        }

    }

    /// <summary>
    /// Enapsulated state for Divider Component.
    /// <para>Divider enables onscreen dragging and resizing a Div window (like in Visual Studio or Eclipse)</para>
    /// </summary>
    public class DividerState
    {
        /// <summary>
        /// While IsDrag is set, the new width comes from StartWidth plus the pointer's move from
        /// StartX.
        /// </summary>
        public bool IsDrag { get; set; }
        public float StartX { get; set; }
        public float StartWidth { get; set; }
    }

    /// <summary>
    /// <para>Persistent Application State is a set of application settings that can be stored between browser sessions.</para>
    /// <para>For example: versions, column order, sorting , filtering, etc...</para>
    /// </summary>
    public class PersistentState
    {

        public double ListWidth { get; set; }

        public int SortOrder { get; set; }
        public string SearchKeywords { get; set; }

        public PersistentState() 
        {
            // Default list width of 50 until a stored value replaces it.
            ListWidth= 50;
        }
    }

}
