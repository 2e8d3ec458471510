using System.IO;
using System.Windows.Forms;
using Tekla.Structures.Dialog.UIControls;

namespace pelnovel
{
    /// <summary>
    /// Opens the tool's help on F1: the topic in the help file named after it ("topic.chm") next
    /// to the form's assembly.
    /// </summary>
    public class UIHelp
    {
        public UIHelp(Form form, HelpProvider helpProvider, SaveLoad saveLoad, string topic)
        {
            helpProvider.HelpNamespace = Path.Combine(Path.GetDirectoryName(form.GetType().Assembly.Location), topic + ".chm");
            helpProvider.SetHelpNavigator(form, HelpNavigator.Topic);
            helpProvider.SetHelpKeyword(form, topic);
            helpProvider.SetShowHelp(form, true);
        }
    }
}
