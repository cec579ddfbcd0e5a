/*
 * Adds a nested enum of node kinds and a private parameterless delegate type to the dmForm form.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
namespace lantara.datamngr.dman
{

    public partial class dmForm : Form
    {
	    public enum NodeType
	    {
		    None = 0,
		    Tables = 1,
		    Views = 2,
		    Queries = 3,
		    /// <summary>
		    /// Each single-item kind is its plural group's value plus ten, so Tables 1 pairs with
		    /// Table 11.
		    /// </summary>
		    Table = 11,
		    View = 12,
		    Query = 13,
		    Filter = 111
	    }

	    private delegate void IsActivatedDelegate();
    }
}
