/*
 * Checks portrait codes in both directions: a code built from data parses back into equal data,
 * and a malformed code is refused and leaves the data as it was.
 */
using X2CharacterCreator;
using Xunit;

namespace PortraitCreator.Tests
{
    public class PortraitDataTests
    {
        [Fact]
        public void CodeParsesBackIntoEqualData()
        {
            // HairGreyIndex is set to the hair number, 5, the value the window's grey switch uses
            // when it is on.
            var data = new PortraitData("v5")
            {
                Gender = Gender.Female, Ethnicity = Ethnicity.Pacific, Division = Division.Military,
                HeadType = Width.Wide, EarsType = Width.Wide, EyesType = EyesColour.Hazel, NoseType = NoseHeight.Tall,
                HairType = HairColour.Black, EyebrowsType = HairColour.Red, FacialHairType = HairColour.Brown,
                HeadIndex = 1, EarsIndex = 2, EyesIndex = 3, NoseIndex = 4, HairIndex = 5, FacialHairIndex = 6,
                EyebrowsIndex = 7, MouthIndex = 8, MolesIndex = 9, CosmeticsIndex = 10, EyebagsIndex = 11,
                BeretIndex = 12, GlassesIndex = 13, TorsoType = Width.Medium, TorsoIndex = 14, StubbleIndex = 15,
                HairGreyIndex = 5
            };
            var parsed = new PortraitData("v0");

            // ParsePortraitCode returns true on success. The third assert checks that the round
            // trip gives back exactly the same text.
            Assert.True(parsed.ParsePortraitCode(data.ToPortraitCode()));
            Assert.Equal(data, parsed);
            Assert.Equal(data.ToPortraitCode(), parsed.ToPortraitCode());

            // Changing only the grey field makes the data unequal, so equality also compares that
            // field.
            parsed.HairGreyIndex = 0;
            Assert.NotEqual(data, parsed);
        }

        /// <summary>
        /// The four cases are a code without its version and slash, one field short, one field too
        /// many, and a letter O in place of the last zero.
        /// </summary>
        [Theory]
        [InlineData("000000000002000000001001001002002010005005000004006000000001000000000001003000")]
        [InlineData("v5/000000000002000000001001001002002010005005000004006000000001000000000001003")]
        [InlineData("v5/000000000002000000001001001002002010005005000004006000000001000000000001003000000")]
        [InlineData("v5/00000000000200000000100100100200201000500500000400600000000100000000000100300O")]
        public void MalformedCodeIsRefused(string code)
        {
            var data = new PortraitData("v5");
            var before = data.ToPortraitCode();

            Assert.False(data.ParsePortraitCode(code));
            // A refused parse must leave the data untouched, so the code it produces stays the
            // same as before the parse.
            Assert.Equal(before, data.ToPortraitCode());
        }
    }
}
