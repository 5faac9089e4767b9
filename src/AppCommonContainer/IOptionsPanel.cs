using System.Windows.Forms;

namespace CalroVex.AppCommonContainer
{
    /// <summary>
    /// A page of the options dialog.
    /// </summary>
    public interface IOptionsPanel
    {
        /// <summary>
        /// Writes the page's changes; returns whether that succeeded.
        /// </summary>
        bool SaveDataChanges(bool allPanelsBeforeSucceeded);

        Control ParentControl { get; set; }

        string PanelName { get; }
    }

    /// <summary>
    /// The frame drawn around a group of options.
    /// </summary>
    public class OptionsBorderBox : GroupBox
    {
    }
}
