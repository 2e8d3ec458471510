/*
 * Lets the user pick a model point and writes its X, Y and Z into the position text boxes as text,
 * each formatted with the same resolved format string.
 */
using System;
using System.Threading;
using Tekla.Structures.Dialog;

namespace LorbeVik
{
    public partial class MainForm : PluginFormBase
	{
        private void PickPointToFields()
		{
			Thread.CurrentThread.IsBackground = true;

			global::Tekla.Structures.Model.UI.Picker picker = new global::Tekla.Structures.Model.UI.Picker();

			try
			{
				var picked = picker.PickPoint(this.localization.GetText("albl_Pick_position"));

				// Commas become dots, so 12,5 is written as 12.5.
				var x = picked.X.ToString(StringResolver.GetString(71385)).Replace(',', '.');
				this.SetAttributeValue(this.positionXTextBox, x);
				var y = picked.Y.ToString(StringResolver.GetString(71385)).Replace(',', '.');
				this.SetAttributeValue(this.positionYTextBox, y);
				var z = picked.Z.ToString(StringResolver.GetString(71385)).Replace(',', '.');
				this.SetAttributeValue(this.positionZTextBox, z);
			}
			catch
			{

			}
		}
	}
}
