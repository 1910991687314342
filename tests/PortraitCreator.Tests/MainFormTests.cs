/*
 * Drives the main window as a user would, through one shared form, and after each action checks
 * the portrait code and the image layers shown. Before each test the code text is set back to the
 * default, and writing that text makes the window parse it and reset every control and layer.
 * Assertions read the code's three-digit fields by position. Each layer is compared with the
 * cached art image for the expected folder and number.
 */
using System.IO;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using X2CharacterCreator;
using Xunit;

namespace PortraitCreator.Tests
{
    /// <summary>
    /// Each job as a user does it in the main window. Every test starts from the default portrait.
    /// </summary>
    [Collection("MainForm")]
    public class MainFormTests
    {
        /// <summary>
        /// The same window serves every test in the MainForm collection. xUnit builds a new
        /// instance of this class for each test but hands each one the same fixture.
        /// </summary>
        private readonly MainFormFixture _form;

        public MainFormTests(MainFormFixture form)
        {
            _form = form;
            // Writing the default code resets the window between tests, because the text change
            // runs the same parse as a pasted code.
            _form.Code = Constants.DEFAULT_PORTRAIT;
        }

        /// <summary>
        /// Builds the file name from a three-digit number and asks the image cache for it, so
        /// number 5 in a folder gives "005" plus the image extension.
        /// </summary>
        private static Image Art(string folder, int number)
        {
            return ImageFolderManager.TryGetImage(Path.Combine(folder, number.ToString("D3") + Constants.IMAGE_EXTENSION));
        }

        /// <summary>
        /// Assert.Same demands the very object the cache holds, so the layer must have been loaded
        /// from that folder and number, not just from an image that looks alike.
        /// </summary>
        private static void AssertShowsArt(string folder, int number, Image layer)
        {
            Assert.NotNull(layer);
            Assert.Same(Art(folder, number), layer);
        }

        /// <summary>
        /// First throws when no child button of the form has that text.
        /// </summary>
        private Button FindButton(string text)
        {
            return _form.Form.Children.OfType<Button>().First(button => button.Text == text);
        }

        [Fact]
        public void StartShowsTheDefaultCodeAndTheLayersFromTheArt()
        {
            // CodeAtStart and LayersAtStart were taken when the fixture built the window, before
            // any test changed it, so this test holds in any order.
            Assert.Equal(Constants.DEFAULT_PORTRAIT, _form.CodeAtStart);
            var head = ImageFolderManager.BuildPath(Gender.Male, Ethnicity.NorthEuropean, ImageLayer.Head, Width.Wide);
            AssertShowsArt(head, 2, _form.LayersAtStart[(int)ImageLayer.Head]);
            Assert.NotNull(_form.LayersAtStart[(int)ImageLayer.Background]);
            // The default portrait wears no glasses, so the glasses layer is empty.
            Assert.Null(_form.LayersAtStart[(int)ImageLayer.Glasses]);
        }

        /// <summary>
        /// Run here, after the window's start has cached the embedded art once.
        /// </summary>
        [Fact]
        public void EmbeddedArtIsCountedAndFoundByPath()
        {
            var eyes = ImageFolderManager.BuildPath(Gender.Male, Ethnicity.African, ImageLayer.Eyes, EyesColour.Brown);

            // Number 12 is found and number 13, one past the count, gives null.
            Assert.Equal(12, ImageFolderManager.GetFolderContentCount(eyes));
            Assert.NotNull(Art(eyes, 12));
            Assert.Null(Art(eyes, 13));
        }

        [Fact]
        public void ArrowsStepALayerAndWrapPastTheFolderCount()
        {
            // The default mouth is 6 and the mouth folder holds 8. Right gives 7, two more clicks
            // pass 8 and wrap to 1, and left from 1 wraps back to 8.
            var mouth = _form.Form.Fields[ImageLayer.Mouth];

            mouth.Right.PerformClick();
            Assert.Equal(7, _form.CodeField(16));
            mouth.Right.PerformClick();
            mouth.Right.PerformClick();
            Assert.Equal(1, _form.CodeField(16));
            mouth.Left.PerformClick();
            Assert.Equal(8, _form.CodeField(16));
        }

        [Fact]
        public void HeadShapeArrowsRunIntoTheNextAndPreviousWidth()
        {
            // The head starts Wide at index 2. Three right clicks go to 3, to 4, then on into
            // Narrow at 1. One left click returns to Wide at 4, the last Wide head.
            var head = _form.DropdownField(ImageLayer.Head);

            head.Right.PerformClick();
            head.Right.PerformClick();
            head.Right.PerformClick();
            Assert.Equal((int)Width.Narrow, _form.CodeField(3));
            Assert.Equal(1, _form.CodeField(9));
            Assert.Equal("Narrow", head.Dropdown.SelectedKey);

            head.Left.PerformClick();
            Assert.Equal((int)Width.Wide, _form.CodeField(3));
            Assert.Equal(4, _form.CodeField(9));
        }

        [Fact]
        public void GreyHighlightsSwitchBetweenOffAndTheHairNumber()
        {
            // The grey switch has two states, so each right click alternates between the hair
            // number, 5, and off, 0.
            var grey = _form.Form.Fields[ImageLayer.Hair_Grey];

            grey.Right.PerformClick();
            Assert.Equal(5, _form.CodeField(25));
            grey.Right.PerformClick();
            Assert.Equal(0, _form.CodeField(25));
        }

        [Fact]
        public void PickingFromADropdownChangesTheTypeAndHairColourCarriesOver()
        {
            _form.DropdownField(ImageLayer.Nose).Dropdown.SelectedKey = "Tall";
            Assert.Equal((int)NoseHeight.Tall, _form.CodeField(5));

            // Choosing a hair colour also sets the eyebrow and facial hair colours, fields 7 and
            // 8, and the eyebrow dropdown follows.
            _form.DropdownField(ImageLayer.Hair).Dropdown.SelectedKey = "Red";
            Assert.Equal((int)HairColour.Red, _form.CodeField(6));
            Assert.Equal((int)HairColour.Red, _form.CodeField(7));
            Assert.Equal((int)HairColour.Red, _form.CodeField(8));
            Assert.Equal("Red", _form.DropdownField(ImageLayer.Eyebrows).Dropdown.SelectedKey);
            var hair = ImageFolderManager.BuildPath(Gender.Male, Ethnicity.NorthEuropean, ImageLayer.Hair, HairColour.Red);
            // The hair keeps its number, 5, but is now drawn from the red hair folder.
            AssertShowsArt(hair, 5, _form.Layers[(int)ImageLayer.Hair]);
        }

        [Fact]
        public void HairColourReloadsTheBeretWornInsteadOfHair()
        {
            var portrait = new PortraitData(Constants.CURRENT_VERSION);
            portrait.ParsePortraitCode(Constants.DEFAULT_PORTRAIT);
            // Hair number 0 with beret 2 gives a portrait that wears the beret instead of hair.
            // The beret's art also depends on hair colour.
            portrait.HairIndex = 0;
            portrait.BeretIndex = 2;
            _form.Code = portrait.ToPortraitCode();

            _form.DropdownField(ImageLayer.Hair).Dropdown.SelectedKey = "Red";

            // Field 20 holds the beret number, which the colour change keeps.
            Assert.Equal(2, _form.CodeField(20));
            var beret = ImageFolderManager.BuildPath(Gender.Male, Ethnicity.NorthEuropean, ImageLayer.Beret, HairColour.Red);
            AssertShowsArt(beret, 2, _form.Layers[(int)ImageLayer.Beret]);
        }

        [Fact]
        public void FemaleInTheGenderRadioReloadsEveryLayerFromTheFemaleArt()
        {
            // Setting the radio's index raises its change event, which rewrites the gender field
            // and reloads every layer from the female art.
            _form.Private<RadioButtonList>("genderRadio").SelectedIndex = (int)Gender.Female;

            Assert.Equal((int)Gender.Female, _form.CodeField(0));
            var head = ImageFolderManager.BuildPath(Gender.Female, Ethnicity.NorthEuropean, ImageLayer.Head, Width.Wide);
            var eyes = ImageFolderManager.BuildPath(Gender.Female, Ethnicity.NorthEuropean, ImageLayer.Eyes, EyesColour.Blue);
            AssertShowsArt(head, 2, _form.Layers[(int)ImageLayer.Head]);
            // The eye number, 10, carries over and is now drawn from the female blue-eyed folder.
            AssertShowsArt(eyes, 10, _form.Layers[(int)ImageLayer.Eyes]);
        }

        [Fact]
        public void SkinToneRefillsTheColoursAndKeepsTheCurrentOneWhereListed()
        {
            var skinTone = _form.Private<DropDown>("skinToneDropdown");
            var eyes = _form.DropdownField(ImageLayer.Eyes).Dropdown;

            // Blue eyes exist for Mediterranean skin, so the eye colour stays.
            skinTone.SelectedIndex = (int)Ethnicity.Mediterranean;
            Assert.Equal((int)Ethnicity.Mediterranean, _form.CodeField(1));
            Assert.Equal("Blue", eyes.SelectedKey);

            skinTone.SelectedIndex = (int)Ethnicity.Pacific;
            Assert.Equal((int)Ethnicity.Pacific, _form.CodeField(1));
            // Pacific art offers only brown eyes and black hair, so both lists shrink to one entry
            // and the eye colour in field 4 falls to Brown.
            Assert.Equal(new[] { "Brown" }, eyes.DataStore.Cast<string>());
            Assert.Equal(new[] { "Black" }, _form.DropdownField(ImageLayer.Hair).Dropdown.DataStore.Cast<string>());
            Assert.Equal((int)EyesColour.Brown, _form.CodeField(4));
        }

        [Fact]
        public void PastedCodeSetsTheWholeWindowAndAMalformedOneIsRefused()
        {
            var portrait = new PortraitData(Constants.CURRENT_VERSION)
            {
                Gender = Gender.Female, Ethnicity = Ethnicity.Pacific, HeadType = Width.Narrow, EarsType = Width.Narrow,
                EyesType = EyesColour.Brown, NoseType = NoseHeight.Tall, HairType = HairColour.Black,
                EyebrowsType = HairColour.Black, FacialHairType = HairColour.Black, HeadIndex = 3, EarsIndex = 1,
                EyesIndex = 7, NoseIndex = 2, HairIndex = 9, EyebrowsIndex = 2, MouthIndex = 3, TorsoType = Width.Wide,
                TorsoIndex = 2, GlassesIndex = 1
            };
            // The code is built from data unlike the default, so every control that the paste sets
            // has to change.
            var code = portrait.ToPortraitCode();

            _form.Code = code;
            Assert.Equal(code, _form.Code);
            Assert.Equal((int)Gender.Female, _form.Private<RadioButtonList>("genderRadio").SelectedIndex);
            Assert.Equal((int)Ethnicity.Pacific, _form.Private<DropDown>("skinToneDropdown").SelectedIndex);
            Assert.Equal("Narrow", _form.DropdownField(ImageLayer.Head).Dropdown.SelectedKey);
            Assert.Equal("Tall", _form.DropdownField(ImageLayer.Nose).Dropdown.SelectedKey);
            Assert.Equal("Brown", _form.DropdownField(ImageLayer.Eyes).Dropdown.SelectedKey);
            Assert.Equal("Black", _form.DropdownField(ImageLayer.FacialHair).Dropdown.SelectedKey);
            var glasses = ImageFolderManager.BuildPath(Gender.Female, Ethnicity.Pacific, ImageLayer.Glasses);
            AssertShowsArt(glasses, 1, _form.Layers[(int)ImageLayer.Glasses]);

            // A code without its slash and a code with an extra field are both refused, and the
            // box goes back to the last code it accepted.
            _form.Code = code.Replace("/", "");
            Assert.Equal(code, _form.Code);
            _form.Code = code + "001";
            Assert.Equal(code, _form.Code);
        }

        [Fact]
        public void RandomiseFollowsTheChances()
        {
            // With every other chance at 0 and Indian, female and glasses at 100, each field
            // checked below has only one possible outcome, whatever numbers are drawn.
            foreach (var name in new[] { "_africanChance", "_northEuropeanChance", "_mediterraneanChance", "_asianChance", "_pacificChance", "_molesChance" })
                _form.Private<NumericUpDown>(name).Value = 0;
            _form.Private<NumericUpDown>("_indianChance").Value = 100;
            _form.Private<NumericUpDown>("_femaleChance").Value = 100;
            _form.Private<NumericUpDown>("_glassesChance").Value = 100;

            FindButton("Randomise").PerformClick();

            Assert.Equal((int)Gender.Female, _form.CodeField(0));
            Assert.Equal((int)Ethnicity.Indian, _form.CodeField(1));
            // Field 21 is the glasses number, from 1 to 3 once glasses are certain. Field 17 stays
            // 0 while moles have no chance.
            Assert.InRange(_form.CodeField(21), 1, 3);
            Assert.Equal(0, _form.CodeField(17));
        }

        [Fact]
        public void CopyPutsTheCodeOnTheClipboard()
        {
            FindButton("Copy").PerformClick();

            Assert.Equal(_form.Code, System.Windows.Forms.Clipboard.GetText());
        }
    }
}
