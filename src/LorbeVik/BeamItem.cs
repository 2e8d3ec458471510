namespace LorbeVik
{
    using Tekla.Structures.Catalogs;
    using Tekla.Structures.Model;

    using TS_MODEL = Tekla.Structures.Model;

    /// <summary>
    /// picked parts
    /// </summary>
    public class BeamItem
    {
        #region Private fields

        private Beam _beam = null;
        private string _profilePrefix;
        private bool _parametric;
        private ProfileItem.ProfileItemTypeEnum _profileType;

        #endregion
        
        #region Public constructors

        /// <summary>
        /// Initialize a new instance of the BeamItem class using the specified Beam object.
        /// </summary>
        /// <param name="inputBeam">Beam.</param>
        public BeamItem(Beam inputBeam)
        {
            this.Beam = inputBeam;
            this.ProfilePrefix = string.Empty;
            this.IsParametric = false;

            // Split prefix and type information from the beam profile
            string beamProfile = inputBeam.Profile.ProfileString;
            // Collects characters up to the first digit, e.g. "HEA300" gives "HEA" and "PL10*200"
            // gives "PL". A profile with no digits becomes the whole string, and one starting with
            // a digit gives an empty prefix.
            foreach (char c in beamProfile)
            {
                if (char.IsDigit(c))
                {
                    break;
                }

                this.ProfilePrefix += c.ToString();
            }

            // Determine if the profile is a parametric profile or not
            Tekla.Structures.Catalogs.LibraryProfileItem profile = new Tekla.Structures.Catalogs.LibraryProfileItem();
            // Stays PROFILE_UNKNOWN when neither the library nor the parametric lookup finds the
            // profile.
            this.ProfileType = Tekla.Structures.Catalogs.ProfileItem.ProfileItemTypeEnum.PROFILE_UNKNOWN;
            // Library profiles are matched on the full profile string; only when that fails is the
            // prefix tried as a parametric profile.
            if (!profile.Select(this.Beam.Profile.ProfileString))
            {
                Tekla.Structures.Catalogs.ParametricProfileItem parametric = new Tekla.Structures.Catalogs.ParametricProfileItem();
                // The parametric lookup uses only the prefix, so the dimensions after it play no
                // part in the match.
                parametric.ProfilePrefix = this.ProfilePrefix;
                if (parametric.Select())
                {
                    // IsParametric is set only when the parametric lookup succeeds; a library
                    // match leaves it false.
                    this.IsParametric = true;
                    this.ProfileType = parametric.ProfileItemType;
                }
            }
            else
            {
                this.ProfileType = profile.ProfileItemType;
            }
        }
        
        #endregion

        #region Public properties

        /// <summary>
        /// Gets beam.
        /// </summary>
        public TS_MODEL.Beam Beam
        {
            get
            {
                return this._beam;
            }

            protected set
            {
                this._beam = value;
            }
        }

        /// <summary>
        /// Gets the parameter ProfileType.
        /// </summary>
        public Tekla.Structures.Catalogs.ProfileItem.ProfileItemTypeEnum ProfileType
        {
            get
            {
                return this._profileType;
            }

            protected set
            {
                this._profileType = value;
            }
        }

        /// <summary>
        /// Gets the parameter ProfilePrefix.
        /// </summary>
        public string ProfilePrefix
        {
            get
            {
                return this._profilePrefix;
            }

            protected set
            {
                this._profilePrefix = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsParametric.
        /// </summary>
        public bool IsParametric
        {
            get
            {
                return this._parametric;
            }

            set
            {
                this._parametric = value;
            }
        }
        #endregion
    }
}
