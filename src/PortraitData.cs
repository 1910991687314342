/*
 * Holds every choice of one portrait and converts it to and from a text code: the version, a
 * slash, then 26 zero-padded three-digit fields holding enum numbers and image numbers in a fixed
 * order. ToPortraitCode writes that order and ParsePortraitCode reads it back, mapping enum fields
 * by their position among the declared values. Equals and GetHashCode cover all fields, including
 * EarsType, which the code does not carry on its own.
 */
using System;
using System.Linq;

namespace X2CharacterCreator
{
    public class PortraitData
    {
        /// <summary>
        /// Text before the slash in a portrait code, copied back unchanged by ToPortraitCode.
        /// </summary>
        public string Version;
        public Gender Gender;
        public Ethnicity Ethnicity;
        public Division Division;

        public int HeadIndex;
        /// <summary>
        /// On parsing, one code field fills both HeadType and EarsType; ToPortraitCode writes only
        /// HeadType.
        /// </summary>
        public Width HeadType;
        public int EarsIndex;
        public Width EarsType;
        public int EyesIndex;
        public EyesColour EyesType;
        public int NoseIndex;
        public NoseHeight NoseType;

        /// <summary>
        /// PortraitController reads an image number of 0 as no image for that layer.
        /// </summary>
        public int HairIndex;
        public HairColour HairType;
        /// <summary>
        /// Holds the hair number while grey is on and 0 while it is off.
        /// </summary>
        public int HairGreyIndex;
        public int FacialHairIndex;
        public HairColour FacialHairType;
        public int EyebrowsIndex;
        public HairColour EyebrowsType;

        public int TorsoIndex;
        public Width TorsoType;

        public int MouthIndex;
        public int MolesIndex;
        public int CosmeticsIndex;
        public int EyebagsIndex;
        public int BeretIndex;
        public int GlassesIndex;
        public int StubbleIndex;
        /// <summary>
        /// Only the version is set; every other field starts at 0 or the enum's zero value.
        /// </summary>
        public PortraitData(string version)
        {
            Version = version;
        }
        /// <summary>
        /// Same result as ToPortraitCode.
        /// </summary>
        public string GetPortraitCode()
        {
            return ToPortraitCode();
        }
        /// <summary>
        /// Returns false when there is no slash, the field count is not 26 or a field holds a
        /// non-digit. Version is assigned before these checks, so it changes even when false is
        /// returned.
        /// </summary>
        public bool ParsePortraitCode(string code)
        {
            var parts = code.Split('/');

            if (parts.Length < 2)
                return false;

            Version = parts[0];

            // Anything after a second slash is ignored, since only parts[1] is read.
            var data = parts[1].SplitInParts(3).ToList();

            // The digit check also rules out signs, so every int.Parse below gets only digits.
            if (data.Count != 26 || !parts[1].All(char.IsDigit))
            {
                return false;
            }
            Gender = ParseEnum<Gender>(data[0]);
            Ethnicity = ParseEnum<Ethnicity>(data[1]);
            Division = ParseEnum<Division>(data[2]);
            // Field order matches ToPortraitCode: nine enum fields, then image numbers, with
            // TorsoType and the last three numbers at the end.
            HeadType = EarsType = ParseEnum<Width>(data[3]);
            EyesType = ParseEnum<EyesColour>(data[4]);
            NoseType = ParseEnum<NoseHeight>(data[5]);
            HairType = ParseEnum<HairColour>(data[6]);
            EyebrowsType = ParseEnum<HairColour>(data[7]);
            FacialHairType = ParseEnum<HairColour>(data[8]);

            // Each value lands directly in its field; nothing here checks it against a folder's
            // image count.
            HeadIndex = int.Parse(data[9]);
            EarsIndex = int.Parse(data[10]);
            EyesIndex = int.Parse(data[11]);
            NoseIndex = int.Parse(data[12]);
            HairIndex = int.Parse(data[13]);
            FacialHairIndex = int.Parse(data[14]);
            EyebrowsIndex = int.Parse(data[15]);
            MouthIndex = int.Parse(data[16]);
            MolesIndex = int.Parse(data[17]);
            CosmeticsIndex = int.Parse(data[18]);
            EyebagsIndex = int.Parse(data[19]);
            BeretIndex = int.Parse(data[20]);
            GlassesIndex = int.Parse(data[21]);
            TorsoType = ParseEnum<Width>(data[22]);
            TorsoIndex = int.Parse(data[23]);
            StubbleIndex = int.Parse(data[24]);
            HairGreyIndex = int.Parse(data[25]);

            return true;
        }
        /// <summary>
        /// Example: a Gender with numeric value 1 is written as 001. Fields follow each other with
        /// no separator, so positions alone identify them.
        /// </summary>
        public string ToPortraitCode()
        {
            return $"{Version}/"
                   + ((int) Gender).ToString("d3")
                   + ((int) Ethnicity).ToString("d3")
                   + ((int) Division).ToString("d3")
                   + ((int) HeadType).ToString("d3")
                   + ((int) EyesType).ToString("d3")
                   + ((int) NoseType).ToString("d3")
                   + ((int) HairType).ToString("d3")
                   + ((int) EyebrowsType).ToString("d3")
                   + ((int) FacialHairType).ToString("d3")
                   + HeadIndex.ToString("d3")
                   + EarsIndex.ToString("d3")
                   + EyesIndex.ToString("d3")
                   + NoseIndex.ToString("d3")
                   + HairIndex.ToString("d3")
                   + FacialHairIndex.ToString("d3")
                   + EyebrowsIndex.ToString("d3")
                   + MouthIndex.ToString("d3")
                   + MolesIndex.ToString("d3")
                   + CosmeticsIndex.ToString("d3")
                   + EyebagsIndex.ToString("d3")
                   + BeretIndex.ToString("d3")
                   + GlassesIndex.ToString("d3")
                   + ((int) TorsoType).ToString("d3")
                   + TorsoIndex.ToString("d3")
                   + StubbleIndex.ToString("d3")
                   + HairGreyIndex.ToString("d3");
        }

        /// <summary>
        /// Treats the number as a position in Enum.GetValues order rather than as the enum's
        /// numeric value, and a position past the end falls back to the first value. Example: a
        /// three-value enum given 005 yields its first value.
        /// </summary>
        T ParseEnum<T>(string intValue)
        {
            var value = int.Parse(intValue);

            var values = Enum.GetValues(typeof (T));

            if (value >= values.Length)
                value = 0;
            return (T) values.GetValue(value);
        }

        /// <summary>
        /// Compares all fields one by one, Version by string equality.
        /// </summary>
        protected bool Equals(PortraitData other)
        {
            return string.Equals(Version, other.Version) && Gender == other.Gender && Ethnicity == other.Ethnicity && Division == other.Division && HeadIndex == other.HeadIndex && HeadType == other.HeadType && EarsIndex == other.EarsIndex && EarsType == other.EarsType && EyesIndex == other.EyesIndex && EyesType == other.EyesType && NoseIndex == other.NoseIndex && NoseType == other.NoseType && HairIndex == other.HairIndex && HairType == other.HairType && FacialHairIndex == other.FacialHairIndex && FacialHairType == other.FacialHairType && EyebrowsIndex == other.EyebrowsIndex && EyebrowsType == other.EyebrowsType && TorsoIndex == other.TorsoIndex && TorsoType == other.TorsoType && MouthIndex == other.MouthIndex && MolesIndex == other.MolesIndex && CosmeticsIndex == other.CosmeticsIndex && EyebagsIndex == other.EyebagsIndex && BeretIndex == other.BeretIndex && GlassesIndex == other.GlassesIndex && StubbleIndex == other.StubbleIndex && HairGreyIndex == other.HairGreyIndex;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so a subclass instance never equals a base
            // instance.
            if (obj.GetType() != GetType()) return false;
            return Equals((PortraitData) obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-by-397 and xor steps wrap on overflow instead of
            // throwing in checked builds; a null Version contributes 0.
            unchecked
            {
                var hashCode = (Version != null ? Version.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (int) Gender;
                hashCode = (hashCode*397) ^ (int) Ethnicity;
                hashCode = (hashCode*397) ^ (int) Division;
                hashCode = (hashCode*397) ^ HeadIndex;
                hashCode = (hashCode*397) ^ (int) HeadType;
                hashCode = (hashCode*397) ^ EarsIndex;
                hashCode = (hashCode*397) ^ (int) EarsType;
                hashCode = (hashCode*397) ^ EyesIndex;
                hashCode = (hashCode*397) ^ (int) EyesType;
                hashCode = (hashCode*397) ^ NoseIndex;
                hashCode = (hashCode*397) ^ (int) NoseType;
                hashCode = (hashCode*397) ^ HairIndex;
                hashCode = (hashCode*397) ^ (int) HairType;
                hashCode = (hashCode*397) ^ FacialHairIndex;
                hashCode = (hashCode*397) ^ (int) FacialHairType;
                hashCode = (hashCode*397) ^ EyebrowsIndex;
                hashCode = (hashCode*397) ^ (int) EyebrowsType;
                hashCode = (hashCode*397) ^ TorsoIndex;
                hashCode = (hashCode*397) ^ (int) TorsoType;
                hashCode = (hashCode*397) ^ MouthIndex;
                hashCode = (hashCode*397) ^ MolesIndex;
                hashCode = (hashCode*397) ^ CosmeticsIndex;
                hashCode = (hashCode*397) ^ EyebagsIndex;
                hashCode = (hashCode*397) ^ BeretIndex;
                hashCode = (hashCode*397) ^ GlassesIndex;
                hashCode = (hashCode*397) ^ StubbleIndex;
                hashCode = (hashCode*397) ^ HairGreyIndex;
                return hashCode;
            }
        }
    }
}
