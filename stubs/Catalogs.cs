// Plain stand-in for the CAD host's profile catalog API (Tekla.Structures.Catalogs), written from how the plug-in's code calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace Tekla.Structures.Catalogs
{
    public class ProfileItemParameter
    {
        public string Symbol = string.Empty;
        public double Value;
    }

    /// <summary>
    /// A profile of the catalog. The stand-in reads the catalog from "profiles.cat" in the model folder, else from
    /// the one next to this assembly; one profile a line: "L;name;type;SYMBOL=value;..." for a library profile,
    /// "P;prefix;type;SYMBOL;..." for a parametric one (its values are the numbers of the profile string in order);
    /// lines starting with '#' are comments. Without the file nothing is found.
    /// </summary>
    public abstract class ProfileItem
    {
        public enum ProfileItemTypeEnum { PROFILE_UNKNOWN, PROFILE_I, PROFILE_L, PROFILE_Z, PROFILE_U, PROFILE_PL, PROFILE_D, PROFILE_PD, PROFILE_P, PROFILE_C, PROFILE_T, PROFILE_HK, PROFILE_HQ }

        public ProfileItemTypeEnum ProfileItemType;
        public ArrayList aProfileItemParameters = new ArrayList();

        /// <summary>All values in order: the numbers of a parametric profile string, the values of a library line.</summary>
        internal double[] Values = new double[0];

        /// <summary>The catalog entry of a profile string, a library profile first, or null when the catalog does not know it.</summary>
        internal static ProfileItem Find(string profileString)
        {
            LibraryProfileItem library = new LibraryProfileItem();
            if (library.Select(profileString))
                return library;
            ParametricProfileItem parametric = new ParametricProfileItem();
            return parametric.Select(profileString) ? parametric : null;
        }

        /// <summary>The catalog line of this kind ("L" or "P") whose name passes the test, split at ';', or null.</summary>
        internal static string[] FindLine(string kind, Func<string, bool> nameMatches)
        {
            string file = Path.Combine(new Tekla.Structures.Model.Model().GetInfo().ModelPath, "profiles.cat");
            if (!File.Exists(file))
                file = Path.Combine(Path.GetDirectoryName(new Uri(typeof(ProfileItem).Assembly.CodeBase).LocalPath), "profiles.cat");
            if (!File.Exists(file))
                return null;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] fields = line.Split(';');
                if (!line.StartsWith("#") && fields.Length >= 3 && fields[0].Trim() == kind && nameMatches(fields[1].Trim()))
                    return fields;
            }
            return null;
        }

        internal void Fill(string[] fields, double[] values)
        {
            ProfileItemTypeEnum type;
            ProfileItemType = Enum.TryParse(fields[2].Trim(), out type) ? type : ProfileItemTypeEnum.PROFILE_UNKNOWN;
            aProfileItemParameters.Clear();
            List<double> all = new List<double>();
            for (int i = 3; i < fields.Length; i++)
            {
                string[] pair = fields[i].Split('=');
                double value = values != null && i - 3 < values.Length ? values[i - 3] : 0.0;
                if (pair.Length > 1)
                    double.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                aProfileItemParameters.Add(new ProfileItemParameter { Symbol = pair[0].Trim(), Value = value });
                all.Add(value);
            }
            Values = values ?? all.ToArray();
        }
    }

    public class LibraryProfileItem : ProfileItem
    {
        public string ProfileName = string.Empty;

        public bool Select(string profileName)
        {
            string[] fields = FindLine("L", name => string.Equals(name, profileName, StringComparison.OrdinalIgnoreCase));
            if (fields == null)
                return false;
            ProfileName = profileName;
            Fill(fields, null);
            return true;
        }
    }

    public class ParametricProfileItem : ProfileItem
    {
        public string ProfilePrefix = string.Empty;

        /// <summary>Finds the catalog entry of ProfilePrefix.</summary>
        public bool Select() { return Select(ProfilePrefix); }

        /// <summary>Finds the entry whose prefix starts the profile string followed by a number; the numbers give the values.</summary>
        public bool Select(string profileString)
        {
            string prefix = Regex.Match(profileString ?? string.Empty, @"^[^0-9]*").Value;
            string[] fields = FindLine("P", name => string.Equals(name, prefix, StringComparison.OrdinalIgnoreCase));
            if (fields == null)
                return false;
            ProfilePrefix = prefix;
            MatchCollection numbers = Regex.Matches(profileString.Substring(prefix.Length), @"[0-9]+(\.[0-9]+)?");
            double[] values = new double[numbers.Count];
            for (int i = 0; i < numbers.Count; i++)
                values[i] = double.Parse(numbers[i].Value, CultureInfo.InvariantCulture);
            Fill(fields, values);
            return true;
        }
    }
}
