/*
 * Holds the plugin's settings: each public field is bound by its StructuresField attribute to a
 * named attribute that Tekla Structures fills from the dialog and hands to the plugin constructor.
 * TeklaModelPlugin keeps the object and passes it whole to PlateConverter, which reads the values.
 * Every field is an int, double or string. The attribute names, not the C# field names, are the
 * keys, so renaming a field keeps its stored value while changing a key string breaks the link to
 * it.
 */
using Tekla.Structures.Plugins;

namespace LorbeVik
{
    public class PluginData
	{
		#region Fields
				
		[StructuresField("chamferX")]
		public double chamferX;
		
		[StructuresField("chamferY")]
		public double chamferY;
		
		[StructuresField("polyEdgeType")]
		public int polyEdgeType;
		
		/// <summary>
		/// The key is rectType though the field is named rectangularType; stored values follow the
		/// key.
		/// </summary>
		[StructuresField("rectType")]
		public int rectangularType;
		
		[StructuresField("cornerDetail")]
		public int cornerDetail;
		
		[StructuresField("cornerOverlap")]
		public double cornerOverlap;
		
		/// <summary>
		/// The keys copyOrEmptyP and copyOrEmptyA differ from their field names; only the key
		/// strings tie these ints to stored values.
		/// </summary>
		[StructuresField("copyOrEmptyP")]
		public int copyOrEmptyPartPrefix;
		
		[StructuresField("copyOrEmptyA")]
		public int copyOrEmptyAssemblyPrefix;
		
		[StructuresField("copyWeldedP")]
		public int copyWeldedParts;
		
		[StructuresField("copyAttachedP")]
		public int copyAttachedParts;
		
		[StructuresField("placing")]
		public int placing;
		
		[StructuresField("bent")]
		public int bentPlate;
		
		[StructuresField("bentCut")]
		public int bentCut;
		
		/// <summary>
		/// Two similar keys with different types: BentRadiusValue carries a double radius, while
		/// BentRadius carries an int mode.
		/// </summary>
		[StructuresField("BentRadiusValue")]
		public double bentPlateRadius;
		
		[StructuresField("BentRadius")]
		public int bentPlateRadiusMode;
		
		/// <summary>
		/// Position is an int key, separate from the three double keys PositionX, PositionY and
		/// PositionZ below.
		/// </summary>
		[StructuresField("Position")]
		public int position;
		
		[StructuresField("PlatePrefix")]
		public string platePrefix;
		
		[StructuresField("OffsetX")]
		public double offsetX;
		
		[StructuresField("OffsetY")]
		public double offsetY;
		
		[StructuresField("OffsetZ")]
		public double offsetZ;
		
		[StructuresField("PositionX")]
		public double positionX;
		
		[StructuresField("PositionY")]
		public double positionY;
		
		[StructuresField("PositionZ")]
		public double positionZ;
		
		[StructuresField("DistanceOffset")]
		public double distanceOffset;
		
		[StructuresField("CopyHoles")]
		public int copyHoles;
		
		[StructuresField("Name")]
		public string name;
		
		[StructuresField("Material")]
		public string material;
		
		/// <summary>
		/// Named classString because class is a C# keyword; the stored key stays Class.
		/// </summary>
		[StructuresField("Class")]
		public string classString;

		[StructuresField("PartPref")]
		public string partPref;

		[StructuresField("PartStNum")]
		public int partStNum;

		[StructuresField("AssemblyPref")]
		public string assemblyPref;

		[StructuresField("AssemblyStNum")]
		public int assemblyStNum;

		[StructuresField("FilterData")]
		public string filterData;

		/// <summary>
		/// Sizes, types, angles, contours, finishes, lengths, pitches and prefixes come in Ab/Bel
		/// pairs of equal type, from SizeAb/SizeBel down to PrefixAb/PrefixBel; Around, Shop,
		/// RootFace, Stitch, RefText, EffThroat and RootOpen have no such twin.
		/// </summary>
		[StructuresField("SizeAb")]
		public double sizeAbove;

		[StructuresField("SizeBel")]
		public double sizeBelow;

		[StructuresField("TypeAb")]
		public int typeAb;

		[StructuresField("TypeBel")]
		public int typeBel;

		[StructuresField("AngleAb")]
		public double angleAb;

		[StructuresField("AngleBel")]
		public double angleBel;

		[StructuresField("ContourAb")]
		public int contourAb;

		[StructuresField("ContourBel")]
		public int contourBel;

		[StructuresField("FinishAb")]
		public int finishAb;

		[StructuresField("FinishBel")]
		public int finishBel;

		[StructuresField("LengthAb")]
		public double lengthAb;

		[StructuresField("LengthBel")]
		public double lengthBel;

		[StructuresField("PitchAb")]
		public double pitchAb;

		[StructuresField("PitchBel")]
		public double pitchBel;

		[StructuresField("PrefixAb")]
		public string prefixAb;

		[StructuresField("PrefixBel")]
		public string prefixBel;

		[StructuresField("Around")]
		public int around;

		[StructuresField("Shop")]
		public int shop;

		[StructuresField("RootFace")]
		public double rootFace;

		[StructuresField("Stitch")]
		public int stitch;

		[StructuresField("RefText")]
		public string refText;

		[StructuresField("EffThroat")]
		public double effThroat;

		[StructuresField("RootOpen")]
		public double rootOpen;
		#endregion

		#region Auxiliar
		/// <summary>
		/// All auxiliary keys are strings (ProfileUDA, PartPosUDA, AsmPosUDA and the ten numbered
		/// Par1UDA to Par10UDA, plus Configuration) except Direction and CreateAsm, which are ints.
		/// </summary>
		[StructuresField("ProfileUDA")]
		public string profileUDA;
		[StructuresField("PartPosUDA")]
		public string partPosUDA;
		[StructuresField("AsmPosUDA")]
		public string asmPosUDA;
		[StructuresField("Par1UDA")]
		public string par1UDA;
		[StructuresField("Par2UDA")]
		public string par2UDA;
		[StructuresField("Par3UDA")]
		public string par3UDA;
		[StructuresField("Par4UDA")]
		public string par4UDA;
		[StructuresField("Par5UDA")]
		public string par5UDA;
		[StructuresField("Par6UDA")]
		public string par6UDA;
		[StructuresField("Par7UDA")]
		public string par7UDA;
		[StructuresField("Par8UDA")]
		public string par8UDA;
		[StructuresField("Par9UDA")]
		public string par9UDA;
		[StructuresField("Par10UDA")]
		public string par10UDA;
		[StructuresField("Direction")]
		public int direction;
		[StructuresField("CreateAsm")]
		public int createAsm;
		[StructuresField("Configuration")]
		public string configuration;
		#endregion
	}
}
