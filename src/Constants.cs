using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Common.Util;
using RandomGenerators;

namespace X2CharacterCreator
{
    /// <summary>
    /// Constants for use within the project.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The leading part matches CURRENT_VERSION followed by a slash.
        /// </summary>
        public static readonly String DEFAULT_PORTRAIT =
            "v5/000000000002000000001001001002002010005005000004006000000001000000000001003000";

        /// <summary>
        /// The title of the application.
        /// </summary>
        public static readonly String APPLICATION_TITLE = "Xenonauts-2 Portrait Creator - Braremex Interactive";

        /// <summary>
        /// The version of the project. 
        /// </summary>
        public static readonly String CURRENT_VERSION = "v5";

        /// <summary>
        /// The name of the background image to be displayed.
        /// </summary>
        public static readonly String BACKGROUND_IMAGE_FILENAME = "background.png";

        /// <summary>
        /// The extension of the images to display.
        /// </summary>
        public static readonly String IMAGE_EXTENSION = ".png";

        /// <summary>
        /// Gets the default layers for each characters.
        /// If the character has a hairstyle that grows from the head then the empty/default hair layer will not be visible.
        /// </summary>
        /// <value>The default or empty layer.</value>
        public static readonly Dictionary<ImageLayer, int> DEFAULT_OR_EMPTY_LAYER = new Dictionary<ImageLayer, int>()
        {
            {ImageLayer.Torso, 1},
            {ImageLayer.Head, 1},
            {ImageLayer.Hair, 0},
            {ImageLayer.Hair_Grey, 0},
            {ImageLayer.Mouth, 1},
            {ImageLayer.Nose, 1},
            {ImageLayer.Eyes, 1},
            {ImageLayer.Eyebrows, 1},
            {ImageLayer.Ears, 1},
            {ImageLayer.Eyebags, 0},
            {ImageLayer.Moles, 0},
            {ImageLayer.FacialHair, 0},
            {ImageLayer.Cosmetics, 0},
            {ImageLayer.Glasses, 0},
            {ImageLayer.Beret, 0},
            {ImageLayer.Hair_Back, 0},
            {ImageLayer.Stubble, 0},
        };

        /// <summary>
        /// Eye colours shares around each ethnicity similar to hair.
        /// </summary>
        public static readonly Dictionary<Ethnicity, List<EyesColour>> ETHNICITY_EYE_COLOURS =
            new Dictionary<Ethnicity, List<EyesColour>>()
            {
                {
                    Ethnicity.NorthEuropean,
                    new List<EyesColour>()
                    {EyesColour.Brown, EyesColour.Blue, EyesColour.Green, EyesColour.Grey, EyesColour.Hazel}
                },
                {Ethnicity.African, new List<EyesColour> {EyesColour.Brown, EyesColour.Hazel}},
                {
                    Ethnicity.Asian,
                    new List<EyesColour>()
                    {EyesColour.Brown, EyesColour.Blue, EyesColour.Green, EyesColour.Grey, EyesColour.Hazel}
                },
                {Ethnicity.Indian, new List<EyesColour> {EyesColour.Brown}},
                {
                    Ethnicity.Mediterranean,
                    new List<EyesColour>()
                    {EyesColour.Brown, EyesColour.Blue, EyesColour.Green, EyesColour.Grey, EyesColour.Hazel}
                },
                {Ethnicity.Pacific, new List<EyesColour> {EyesColour.Brown}}
            };

        /// <summary>
        /// Covers the same six ethnicities as ETHNICITY_EYE_COLOURS, with no entry for any other
        /// value.
        /// </summary>
        public static readonly Dictionary<Ethnicity, List<HairColour>> ETHNICITY_HAIR_COLOURS =
            new Dictionary<Ethnicity, List<HairColour>>()
            {
                {Ethnicity.African, new List<HairColour> {HairColour.Black}},
                {Ethnicity.Asian, new List<HairColour> {HairColour.Black}},
                {
                    Ethnicity.NorthEuropean,
                    new List<HairColour>()
                    {HairColour.Black, HairColour.Blonde, HairColour.Red, HairColour.Brown}
                },
                {
                    Ethnicity.Mediterranean,
                    new List<HairColour>()
                    {HairColour.Black, HairColour.Blonde, HairColour.Red, HairColour.Brown}
                },
                {Ethnicity.Indian, new List<HairColour> {HairColour.Black}},
                {Ethnicity.Pacific, new List<HairColour> {HairColour.Black}},
            };

        /// <summary>
        /// Equal weights, so each width comes out a third of the time. These tables are shared
        /// static instances, so Add or Remove on them changes every later draw.
        /// </summary>
        public static readonly OddmentTable<Width> WidthOddment = new OddmentTable<Width>(
            new List<Tuple<float, Width>>()
            {
                new Tuple<float, Width>(10, Width.Narrow),
                new Tuple<float, Width>(10, Width.Medium),
                new Tuple<float, Width>(10, Width.Wide),
            }
        );

        /// <summary>
        /// Equal weights give Medium and Tall even odds.
        /// </summary>
        public static readonly OddmentTable<NoseHeight> NoseHeightOddment = new OddmentTable<NoseHeight>(
            new List<Tuple<float, NoseHeight>>() {new Tuple<float, NoseHeight>(10, NoseHeight.Medium), new Tuple<float, NoseHeight>(10, NoseHeight.Tall)}
        );

        /// <summary>
        /// Gets a random number.
        /// </summary>
        /// <returns>The next random.</returns>
        public static int GetRandom() { return RNG.Next(); }

        /// <summary>
        /// Gets a random number within a minimum and maximum value.
        /// </summary>
        /// <returns>The next random within a range.</returns>
        /// <param name="min">Minimum.</param>
        /// <param name="max">Max.</param>
        public static int GetRandom(int min, int max) { return RNG.Next(min, max); }

        /// <summary>
        /// Gets a random number with a maximum value. A minimum value of 0 is implcit.
        /// </summary>
        /// <returns>The next random with a maximum value.</returns>
        /// <param name="max">Max.</param>
        public static int GetRandom(int max) { return RNG.Next(max); }

        /// <summary>
        /// Gets a random double.
        /// </summary>
        /// <returns>The next random double</returns>
        public static double GetRandomDouble() { return RNG.NextDouble(); }

        /// <summary>
        /// Static field initializers run in text order, so the tables above are built before RNG
        /// exists. That holds only because building a table draws no random numbers; drawing
        /// happens only in Next. The seed is the low 32 bits of the current time in ticks.
        /// </summary>
        public static readonly MersenneTwister RNG = new MersenneTwister((int)DateTime.Now.Ticks);
        /// <summary>
        /// Empty means no folder has been chosen yet, and GetPortraitRootDir prompts for one.
        /// </summary>
        public static String PORTRAITS_ROOT_DIRECTORY = "";
        /// <summary>
        /// Read once by the ImageFolderManager static constructor to choose its worker, so it must
        /// be set before that class is first used.
        /// </summary>
        public static Boolean USE_EMBEDDED_RESOURCES = true;
        public static String NAMESPACE = "X2CharacterCreator";
        public static String RESOURCE_FOLDER = "portraits";
        /// <summary>
        /// In embedded mode this returns the relative path X2CharacterCreator\portraits, which only
        /// serves as a resource-name prefix. Otherwise it shows a folder picker while no folder is
        /// set. If the user cancels, the result is an empty string and the next call prompts again.
        /// FolderBrowserDialog needs an STA thread, so call this from the UI thread.
        /// </summary>
        public static String GetPortraitRootDir()
        {
            if (USE_EMBEDDED_RESOURCES)
            {
                return System.IO.Path.Combine(NAMESPACE, RESOURCE_FOLDER);
            }
            if (PORTRAITS_ROOT_DIRECTORY == "")
            {
                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
                DialogResult browsingResult = folderBrowserDialog.ShowDialog();
                if (browsingResult == DialogResult.OK)
                {
                    PORTRAITS_ROOT_DIRECTORY = folderBrowserDialog.SelectedPath;
                }
            }
            return PORTRAITS_ROOT_DIRECTORY;
        }
    }
}
