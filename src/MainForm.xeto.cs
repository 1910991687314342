/*
 * Main window of the character creator. It loads its layout from xeto, builds one row per editable
 * portrait layer, and relays user actions to a PortraitController that receives both the form and
 * the canvas. The controller's DataChanged event writes the portrait code into the text area, and
 * edits to that text are parsed back and replayed into the controller. The public Set* methods
 * bring individual widgets in line with a given value. Randomising rolls each feature against the
 * chance sliders and pushes the results through the same controller setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Eto.Serialization.Xaml;
using System.Text.RegularExpressions;
using Common.Util;
using X2CharacterCreator.Components;

namespace X2CharacterCreator
{
    /// <summary>
    /// The position in this enum is the layer's slot in MultipleImageView, and slots are painted in
    /// order. Background (0) is therefore drawn first and Glasses (17) last, and inserting a value
    /// shifts every later slot and the drawing order.
    /// </summary>
    public enum ImageLayer
    {
        Background,
        Hair_Back,
        Torso,
        Ears,
        Head,
        Nose,
        Eyes,
        Mouth,
        Eyebrows,
        Cosmetics,
        Eyebags,
        Moles,
        Hair,
        Hair_Grey,
        Stubble,
        FacialHair,
        Beret,
        Glasses
    };
    /// <summary>
    /// SetGender selects radio item number (int)gender, so Male selects item 0 and Female item 1.
    /// </summary>
    public enum Gender
    {
        Male,
        Female
    };
    public enum Division
    {
        Soldier,
        Research,
        Operation,
        Military
    }


    /// <summary>
    /// These names fill the skin tone dropdown, but the selected index is cast to Ethnicity, so the
    /// two enums pair up by position: Type1 maps to NorthEuropean and Type6 to Pacific.
    /// </summary>
    public enum EthnicityType
    {
        Type1,
        Type2,
        Type3,
        Type4,
        Type5,
        Type6
    }
    public enum Ethnicity
    {
        NorthEuropean,
        Mediterranean,
        Asian,
        Indian,
        African,
        Pacific,
    }
    public enum EyesColour
    {
        Blue,
        Brown,
        Green,
        Grey,
        Hazel
    }
    public enum HairColour
    {
        Brown,
        Blonde,
        Red,
        Black
    }
    public enum NoseHeight
    {
        Medium,
        Tall
    }
    public enum Width
    {
        Narrow,
        Medium,
        Wide
    }
    /// <summary>
    /// Left buttons send Previous (-1) and right buttons send Next (+1) to NextImageLayer.
    /// </summary>
    public enum ScrollDirection
    {
        Previous = -1,
        None = 0,
        Next = 1
    }
    

    public class MainForm : Form
    {
        // UI components are autowired with this build tag + their name if the name matches the xeto's one
        private DropDown skinToneDropdown;
        /// <summary>
        /// When the selection changes, its SelectedKey is parsed into Gender with
        /// EnumExtensions.ParseEnum.
        /// </summary>
        private RadioButtonList genderRadio;

        // Components that we want to render dynamically or otherwise use
        private TableLayout ImageFields;
        /// <summary>
        /// Holds the portrait canvas; Setup adds a single row containing the MultipleImageView.
        /// </summary>
        private TableLayout imageLayout;
        /// <summary>
        /// Holds the portrait code. DataChanged writes it, and SetupInputCode reads it on every
        /// text change.
        /// </summary>
        private TextArea textArea;

        // Randomise-related values
        private NumericUpDown _femaleChance;
        /// <summary>
        /// The six ethnicity values act as relative weights for one OddmentTable draw. The others,
        /// from _glassesChance on, are each truncated to int and compared with
        /// Constants.GetRandom(99) as a yes/no roll.
        /// </summary>
        private NumericUpDown _africanChance;
        private NumericUpDown _northEuropeanChance;
        private NumericUpDown _mediterraneanChance;
        private NumericUpDown _asianChance;
        private NumericUpDown _indianChance;
        private NumericUpDown _pacificChance;
        private NumericUpDown _glassesChance;
        private NumericUpDown _molesChance;
        private NumericUpDown _skinmarksChance;
        private NumericUpDown _eyebagsChance;
        private NumericUpDown _facialhairChance;
        private NumericUpDown _stubbleChance;
        private NumericUpDown _beretChance;

        // Containers
        private PortraitController _portraitController;
        /// <summary>
        /// Keyed by the layer each selector controls. Dictionary.Add throws on a repeated key, so a
        /// layer can have only one row, and the Set* methods throw KeyNotFoundException for a layer
        /// never registered in Setup.
        /// </summary>
        public Dictionary<ImageLayer, FieldSelection> Fields = new Dictionary<ImageLayer, FieldSelection>();

        

        /// <summary>
        /// Order matters. XamlReader.Load fills the named controls that Setup uses, Setup creates
        /// _portraitController before SetDefaultPortrait is called on it, and the default code is
        /// written only after Setup has attached the TextChanged handler.
        /// </summary>
        public MainForm()
        {
            XamlReader.Load(this);
            Application.Instance.MainForm = this;
            Title = Constants.APPLICATION_TITLE;
            Resizable = false;
            ImageFolderManager.UpdateCachedData(Constants.GetPortraitRootDir());

            Setup();
            _portraitController.SetDefaultPortrait();
            textArea.Text = Constants.DEFAULT_PORTRAIT;
        }

        // Setup the UI with the portrait state
        private void Setup()
        {
            // Setup the component that handles drawing the layers on top of each other (the canvas, effectively)
            MultipleImageView multipleImageView = new MultipleImageView(Enum.GetValues(typeof(ImageLayer)).Length);
            // The canvas created above has one empty slot per ImageLayer value, 18 in all, so the
            // controller can address any layer by its enum value without AddImage.
            imageLayout.Rows.Add(new TableRow(new TableCell(multipleImageView, false)));

            // Register it with the portrait controller
            _portraitController = new PortraitController(this, multipleImageView);
            // Each DataChanged event overwrites the text area with the new hash, keeping the shown
            // code in step with the drawn portrait.
            _portraitController.DataChanged += (object sender, HashData data) => { textArea.Text = data.Hash; };

            // Handler for when the text area representing the portrait code is changed
            textArea.TextChanged += SetupInputCode;

            // Add the ethnicity dropdown (handles skin tone, basically)
            skinToneDropdown.DataStore = Enum.GetNames(typeof(EthnicityType))
                                             .Select(s => Regex.Replace(s, "[A-Z]", " $0").Trim());
            // The regex adds a space before each capital and trims, so a name like NorthEuropean
            // would read "North European". The dropdown's index, not its text, is cast to
            // Ethnicity, so index 2 (Type3) becomes Asian.
            skinToneDropdown.SelectedIndexChanged +=
                    (object sender, EventArgs args) => _portraitController.SetEthnicity((Ethnicity)skinToneDropdown.SelectedIndex);

            // Add the gender radio button list
            genderRadio.SelectedIndexChanged += (object sender, EventArgs args) =>
                 _portraitController.SetGender(EnumExtensions.ParseEnum<Gender>(genderRadio.SelectedKey, true));

            // This one doesn't have a specific setter in PortraitController as we are forcing male/female only for now
            AddDropdownLayerSelectionField<Width>("Head shape", ImageLayer.Head, true).Dropdown.Enabled = false;

            // Setup the dynamic UI
            AddDropdownLayerSelectionField<EyesColour>("Eyes", ImageLayer.Eyes);
            // The Head row above is the only one created with autoScroll true, and its dropdown is
            // disabled, so its category is not picked by hand. Rows appear in call order, and
            // Eyebrows and Facial hair reuse HairColour for their options.
            AddDropdownLayerSelectionField<NoseHeight>("Nose", ImageLayer.Nose);
            AddDropdownLayerSelectionField<HairColour>("Hair", ImageLayer.Hair);
            // Plain rows have no dropdown, so their SetKey and SetIndex do nothing and only the
            // arrow buttons change these layers.
            AddLayerSelectionField("Grey Highlights", ImageLayer.Hair_Grey);
            AddDropdownLayerSelectionField<HairColour>("Eyebrows", ImageLayer.Eyebrows);
            AddDropdownLayerSelectionField<HairColour>("Facial hair", ImageLayer.FacialHair);
            AddLayerSelectionField("Stubble", ImageLayer.Stubble);
            AddLayerSelectionField("Ears", ImageLayer.Ears);
            AddLayerSelectionField("Mouth", ImageLayer.Mouth);
            AddLayerSelectionField("Skin details", ImageLayer.Cosmetics);
            AddLayerSelectionField("Moles", ImageLayer.Moles);
            AddLayerSelectionField("Eye-bags", ImageLayer.Eyebags);
            AddLayerSelectionField("Glasses", ImageLayer.Glasses);
        }
        // Boilerplate to add basic forward/back panels to the dynamic panel
        private FieldSelection AddLayerSelectionField(string field, ImageLayer controlLayer)
        {
            // Label and selector share one ImageFields row. Both arrows step the layer with
            // autoScroll false.
            FieldSelection selector = new FieldSelection();
            ImageFields.Rows.Add(new TableRow(new TableCell(new Label() { Text = field }, false), new TableCell(selector, false) ));

            selector.Left.Click += (object sender, EventArgs args) => _portraitController.NextImageLayer(controlLayer, ScrollDirection.Previous, false);
            selector.Right.Click += (object sender, EventArgs args) => _portraitController.NextImageLayer(controlLayer, ScrollDirection.Next, false);

            Fields.Add(controlLayer, selector);
            return selector;
        }
        // Boilerplate to add cycling dropdown panels to the dynamic panel
        private DropdownFieldSelection AddDropdownLayerSelectionField<T>(string field, ImageLayer controlLayer, bool autoScroll = false)
        {
            // Because selector is typed as DropdownFieldSelection, the Left and Right used below
            // are that class's new fields, not the base ones.
            DropdownFieldSelection selector = new DropdownFieldSelection();
            ImageFields.Rows.Add(new TableRow(new TableCell(new Label() { Text = field }, false), new TableCell(selector, false)));

            selector.Left.Click += (object sender, EventArgs args) => _portraitController.NextImageLayer(controlLayer, ScrollDirection.Previous, autoScroll);
            selector.Right.Click += (object sender, EventArgs args) => _portraitController.NextImageLayer(controlLayer, ScrollDirection.Next, autoScroll);

            // Options are the raw enum names, for example Narrow, Medium and Wide for Width.
            // SelectedKey can then go to SetLayerCategory as a name, and the Set* methods match it
            // through ToString().
            selector.Dropdown.DataStore = Enum.GetNames(typeof(T));
            selector.Dropdown.SelectedValueChanged += (object sender, EventArgs args) => _portraitController.SetLayerCategory(controlLayer, selector.Dropdown.SelectedKey);

            Fields.Add(controlLayer, selector);
            return selector;
        }
        // Fancy handling of whenever the portrait code textbox is updated, we strive to ensure the UI exactly mirrors what this will generate
        private void SetupInputCode(object sender, EventArgs eventArgs)
        {
            string portraitCode = textArea.Text;
            // When TrySetupFromCode reports false, the widgets are left as they were.
            var wasSet = _portraitController.TrySetupFromCode(portraitCode);
            // Pull the data associated with the code from the controller and write it to everywhere so that drawn portrait and UI match
            if(wasSet)
            {
                UpdateUIBasedOnCode(_portraitController.Data);
            }
        }
        /// <summary>
        /// Replays the parsed PortraitData through the controller's setters while UpdateData is
        /// false, then sets it back to true. Every category is set before any index, so each
        /// layer's index is applied after its category is in place.
        /// </summary>
        private void UpdateUIBasedOnCode(PortraitData data)
        {
            _portraitController.UpdateData = false;
            _portraitController.SetEthnicity(data.Ethnicity);
            _portraitController.SetGender(data.Gender);
            _portraitController.SetLayerCategory(ImageLayer.Torso, data.TorsoType);
            _portraitController.SetLayerCategory(ImageLayer.Hair, data.HairType);
            _portraitController.SetLayerCategory(ImageLayer.FacialHair, data.FacialHairType);
            _portraitController.SetLayerCategory(ImageLayer.Head, data.HeadType);
            _portraitController.SetLayerCategory(ImageLayer.Ears, data.EarsType);
            _portraitController.SetLayerCategory(ImageLayer.Nose, data.NoseType);
            _portraitController.SetLayerCategory(ImageLayer.Eyes, data.EyesType);
            _portraitController.SetLayerImage(ImageLayer.Torso, data.TorsoIndex);
            _portraitController.SetLayerImage(ImageLayer.Glasses, data.GlassesIndex);
            _portraitController.SetLayerImage(ImageLayer.Moles, data.MolesIndex);
            _portraitController.SetLayerImage(ImageLayer.Cosmetics, data.CosmeticsIndex);
            _portraitController.SetLayerImage(ImageLayer.Eyebags, data.EyebagsIndex);
            _portraitController.SetLayerImage(ImageLayer.Head, data.HeadIndex);
            _portraitController.SetLayerImage(ImageLayer.Ears, data.EarsIndex);
            _portraitController.SetLayerImage(ImageLayer.Nose, data.NoseIndex);
            _portraitController.SetLayerImage(ImageLayer.Eyes, data.EyesIndex);
            _portraitController.SetLayerImage(ImageLayer.Hair, data.HairIndex);
            _portraitController.SetLayerImage(ImageLayer.Hair_Grey, data.HairGreyIndex);
            _portraitController.SetLayerImage(ImageLayer.FacialHair, data.FacialHairIndex);
            _portraitController.SetLayerImage(ImageLayer.Beret, data.BeretIndex);
            _portraitController.SetLayerImage(ImageLayer.Mouth, data.MouthIndex);
            _portraitController.SetLayerImage(ImageLayer.Eyebrows, data.EyebrowsIndex);
            _portraitController.SetLayerImage(ImageLayer.Stubble, data.StubbleIndex);
            _portraitController.UpdateData = true;
        }
        // Take the state of the randomise sliders and generate a new portrait from the rules they supply
        private void GenerateRandomPortrait(object sender, EventArgs eventArgs)
        {
            // Female wins when the slider value, cut to an int, is greater than the roll. For
            // example, a slider at 30 gives Female against a roll of 12, and Male against a roll
            // of 30 or more.
            Gender gender = (int)_femaleChance.Value > Constants.GetRandom(99) ? Gender.Female : Gender.Male;
            _portraitController.SetGender(gender);

            // Tuples are built weight first, then ethnicity; the slider values are relative
            // weights for a single draw from the table below.
            List<Tuple<float, Ethnicity>> ethnicityWeights = new List<Tuple<float, Ethnicity>>
            {
                new Tuple<float, Ethnicity>((float)_africanChance.Value, Ethnicity.African),
                new Tuple<float, Ethnicity>((float)_northEuropeanChance.Value, Ethnicity.NorthEuropean),
                new Tuple<float, Ethnicity>((float)_asianChance.Value, Ethnicity.Asian),
                new Tuple<float, Ethnicity>((float)_mediterraneanChance.Value, Ethnicity.Mediterranean),
                new Tuple<float, Ethnicity>((float)_indianChance.Value, Ethnicity.Indian),
                new Tuple<float, Ethnicity>((float)_pacificChance.Value, Ethnicity.Pacific)
            };
            OddmentTable<Ethnicity> ethnicTable = new OddmentTable<Ethnicity>(ethnicityWeights);
            Ethnicity ethnicity = ethnicTable.Next();
            _portraitController.SetEthnicity(ethnicity);

            // Torso and Head each take their own WidthOddment draw as their category before a
            // layer index of -1 is requested within it.
            _portraitController.SetLayerCategory(ImageLayer.Torso, Constants.WidthOddment.Next());
            _portraitController.SetLayerOrRandom(ImageLayer.Torso, -1);

            bool hasGlasses = (int)_glassesChance.Value > Constants.GetRandom(99);
            // Optional features pass -1 when their roll succeeds and 0 when it fails; what each
            // index means is decided by SetLayerOrRandom.
            _portraitController.SetLayerOrRandom(ImageLayer.Glasses, hasGlasses ? -1 : 0);

            bool hasMoles = (int)_molesChance.Value > Constants.GetRandom(99);
            _portraitController.SetLayerOrRandom(ImageLayer.Moles, hasMoles ? -1 : 0);

            bool hasCosmetics = (int)_skinmarksChance.Value > Constants.GetRandom(99);
            _portraitController.SetLayerOrRandom(ImageLayer.Cosmetics, hasCosmetics ? -1 : 0);

            bool hasEyebags = (int)_eyebagsChance.Value > Constants.GetRandom(99);
            _portraitController.SetLayerOrRandom(ImageLayer.Eyebags, hasEyebags ? -1 : 0);

            _portraitController.SetLayerCategory(ImageLayer.Head, Constants.WidthOddment.Next());
            _portraitController.SetLayerOrRandom(ImageLayer.Head, -1);

            _portraitController.SetLayerOrRandom(ImageLayer.Ears, -1);

            _portraitController.SetLayerCategory(ImageLayer.Nose, Constants.NoseHeightOddment.Next());
            _portraitController.SetLayerOrRandom(ImageLayer.Nose, -1);

            // Asian always keeps Brown. Any other ethnicity draws from its ETHNICITY_EYE_COLOURS
            // list, with every colour given the same weight of 10.
            EyesColour eyeColour = EyesColour.Brown;
            if (ethnicity != Ethnicity.Asian)
            {
                eyeColour = new OddmentTable<EyesColour>(Constants.ETHNICITY_EYE_COLOURS[ethnicity]
                                                                     .Select(colour => Tuple.Create(10.0f, colour)).ToList())
                                                                     .Next();
            }

            _portraitController.SetLayerCategory(ImageLayer.Eyes, eyeColour);
            _portraitController.SetLayerOrRandom(ImageLayer.Eyes, -1);

            // Hair colour follows the same equal-weight rule for every ethnicity, including Asian,
            // using ETHNICITY_HAIR_COLOURS.
            var hairTable = new OddmentTable<HairColour>(Constants.ETHNICITY_HAIR_COLOURS[ethnicity]
                                                                  .Select(colour => Tuple.Create(10.0f, colour)).ToList());
            _portraitController.SetLayerCategory(ImageLayer.Hair, hairTable.Next());
            _portraitController.SetLayerOrRandom(ImageLayer.Hair, -1);

            var hasFacialHair = (int)_facialhairChance.Value > Constants.GetRandom(99);
            _portraitController.SetLayerOrRandom(ImageLayer.FacialHair, hasFacialHair ? -1 : 0);

            // Beret is rolled like the other optional features. Mouth and eyebrows always request
            // -1, with no roll.
            var hasBeret = (int)_beretChance.Value > Constants.GetRandom(99);
            _portraitController.SetLayerOrRandom(ImageLayer.Beret, hasBeret ? -1 : 0);
            _portraitController.SetLayerOrRandom(ImageLayer.Mouth, -1);
            _portraitController.SetLayerOrRandom(ImageLayer.Eyebrows, -1);

            var hasStubble = (int)_stubbleChance.Value > Constants.GetRandom(99);
            _portraitController.SetLayerOrRandom(ImageLayer.Stubble, hasStubble ? -1 : 0);
        }

        // The simple textCode retrieval from the text box
        protected void CopyText(object sender, EventArgs e)
        {
            // Uses the Windows Forms clipboard rather than an Eto API, so this call depends on
            // System.Windows.Forms being available.
            System.Windows.Forms.Clipboard.SetText(textArea.Text);
        }
        /// <summary>
        /// Lets other code replace the shown portrait code. Since SetupInputCode handles this
        /// area's TextChanged, a new code goes through the same parsing path as typed text.
        /// </summary>
        public void SetTextArea(string portraitCode)
        {
            textArea.Text = portraitCode;
        }
        // Methods to modify UI state in response to world state moves to help ensure UI always reflects world state
        public void SetGender(Gender gender)
        {
            // genderRadio's SelectedIndexChanged handler calls _portraitController.SetGender, so
            // the check avoids assigning, and re-entering the controller, when the radio already
            // matches.
            if(genderRadio.SelectedIndex != (int)gender)
                genderRadio.SelectedIndex = (int)gender;
        }
        public void SetEthnicity(Ethnicity ethnicity)
        {
            // The dropdown's handler calls _portraitController.SetEthnicity, so the same guard
            // applies; Ethnicity.Pacific selects index 5.
            if (skinToneDropdown.SelectedIndex != (int)ethnicity)
                skinToneDropdown.SelectedIndex = (int)ethnicity;
        }
        public void SetFacialHair(HairColour facialHairColour)
        {
            // ToString gives the enum name stored as the option in AddDropdownLayerSelectionField.
            // A name the dropdown lacks falls back to its first option through
            // DropdownFieldSelection.SetKey.
            Fields[ImageLayer.FacialHair].SetKey(facialHairColour.ToString());
        }

        public void SetEyebrows(HairColour eyebrowColour)
        {
            Fields[ImageLayer.Eyebrows].SetKey(eyebrowColour.ToString());
        }
        public void SetNoseHeight(NoseHeight noseHeight)
        {
            Fields[ImageLayer.Nose].SetKey(noseHeight.ToString());
        }
        public void SetHeadWidth(Width headWidth)
        {
            // Head's dropdown is disabled, but SetKey still changes its selection from code.
            Fields[ImageLayer.Head].SetKey(headWidth.ToString());
        }
        public void SetHairColour(HairColour hairColour)
        {
            Fields[ImageLayer.Hair].SetKey(hairColour.ToString());
        }

        public void SetEyeColour(EyesColour eyesColour)
        {
            // Each of these helpers needs its layer registered in Fields by Setup; the dictionary
            // indexer throws for any other layer.
            Fields[ImageLayer.Eyes].SetKey(eyesColour.ToString());
        }
    }
}
