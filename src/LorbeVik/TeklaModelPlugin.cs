/*
 * Defines the LorbeVik model plugin: DefineInput asks the user for a point and then one part and
 * returns them in that order, and Run hands both, with the dialog data, to PlateConverter. The
 * constructor opens the model connection, stores the PluginData and loads the localization texts
 * used for the pick prompts and by the converter.
 */
using System;
using System.Collections.Generic;
using pelnovel;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Plugins;
using Point = Tekla.Structures.Geometry3d.Point;
using Tekla.Structures;

namespace LorbeVik
{
    [Plugin("LorbeVik")]
    [PluginUserInterface("LorbeVik.MainForm")]
	public class TeklaModelPlugin : PluginBase
	{
		private Model _Model;
		private PluginData _Data;

		#region Private properties
		private Model Model
		{
			get { return this._Model; }
			set { this._Model = value; }
		}

		private PluginData Data
		{
			get { return this._Data; }
			set { this._Data = value; }
		}
		#endregion

		#region Constructor
		//Throw exceptions in the constructors, these exceptions are caught and handled in Tekla Structures
		public TeklaModelPlugin(PluginData data)
		{
			this.Model = new Model();
			Data = data;
			Localization = new CSLocalization("LorbeVik.ail");
		}
		#endregion

		#region Override methods
		public CSLocalization Localization { get; private set; }

		public override List<InputDefinition> DefineInput()
		{
			List<InputDefinition> inputs = new List<InputDefinition>();

			Picker picker = new Tekla.Structures.Model.UI.Picker();
			try
			{
				var point = picker.PickPoint(Localization.GetText("albl_Pick_position"));
				var part = picker.PickObject(Picker.PickObjectEnum.PICK_ONE_PART, Localization.GetText("albl_Pick_part"));

				// Order matters: Run casts Input[0] to a Point and Input[1] to the part's
				// Identifier.
				inputs.Add(new InputDefinition(point));
				inputs.Add(new InputDefinition(part.Identifier));

				return inputs;
			}
			catch
			{
				// If either pick throws, no input list is returned.
				return null;
			}
		}

		public override bool Run(List<InputDefinition> Input)
		{
			// The conversion runs only when the licence check grants permission, but Run returns
			// true either way, unless the conversion throws.
			var lcs = Security.GetInstance();
			lcs.SecretProgramNameString = "DOTNET Plugins;Convert profile to plates m094";
			lcs.SecretVersionNumberString = "1";
			if (lcs.ObtainPermission(true))
				try
				{
					if (Input != null && Input.Count > 1)
					{
						// DefineInput supplies two inputs, so both flags are false for its lists;
						// Input.Count > 2 is true for three or more entries, and Input.Count > 3
						// only for four or more.
						PlateConverter converter = new PlateConverter(_Data, (Point)Input[0].GetInput(), (Identifier)Input[1].GetInput(), Input.Count > 3, Input.Count > 2);
						converter.ConvertBeamsToPlates(Localization);
					}
				}
				catch
				{
					return false;
				}
			return true;
		}
		#endregion
	}
}
