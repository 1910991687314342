/*
 * Drives a layered portrait by keeping one PortraitData model and a MultipleImageView in step with
 * the choices made in MainForm. Each layer's picture comes from a folder path built from the
 * model's gender, ethnicity and the categories that layer depends on, plus a file named by a
 * three-digit number. Setting a picture stores its number in the model and raises DataChanged with
 * the new portrait code. Category, gender and ethnicity changes re-render the layers whose folders
 * depend on them, and hair and beret choices clear each other. TrySetupFromCode loads a whole code
 * into the model and re-renders every layer.
 */
using System;
using System.IO;
using System.Linq;

using Eto.Drawing;
using Eto.Forms;

using X2CharacterCreator.Components;

namespace X2CharacterCreator
{
    /// <summary>
    /// Event arguments for DataChanged, carrying the portrait code produced by
    /// PortraitData.GetPortraitCode.
    /// </summary>
    public class HashData : EventArgs
    {
        public string Hash;
        public HashData(string hash)
        {
            Hash = hash;
        }
    }

    public class PortraitController
    {
        public readonly MainForm View;

        public event EventHandler<HashData> DataChanged;

        /// <summary>
        /// When false, SetLayerCategory leaves the model's category fields as they are and only
        /// pushes the current values to the view and re-renders; when true it parses the given
        /// category name into the model.
        /// </summary>
        public bool UpdateData { get; set; }

        public PortraitData Data { get { return _data; } }
        /// <summary>
        /// The single model that all layer numbers and categories are read from and written to; it
        /// starts with only its version set.
        /// </summary>
        readonly PortraitData _data = new PortraitData(Constants.CURRENT_VERSION);

        readonly MultipleImageView Portrait;

        /// <summary>
        /// Set only while TrySetupFromCode rewrites the view's text, so any TrySetupFromCode call
        /// arriving in that window returns false instead of parsing again.
        /// </summary>
        bool _ignoreSetupFromCode;

        public PortraitController(MainForm view, MultipleImageView imageLayers)
        {
            View = view;
            Portrait = imageLayers;

            // The background is loaded once here; SetLayerImage returns early for
            // ImageLayer.Background, so later refreshes never replace it.
            var backgroundPath = Path.Combine(Constants.GetPortraitRootDir(), Constants.BACKGROUND_IMAGE_FILENAME);
            Portrait.SetImageLayer(ImageLayer.Background, ImageFolderManager.TryGetImage(backgroundPath));
        }

        #region Main

        /// <summary>
        /// Gender, ethnicity and division are set first so the loop below loads images from folders
        /// built from these three values.
        /// </summary>
        public void SetDefaultPortrait()
        {
            SetGender(Gender.Male);
            SetEthnicity(Ethnicity.NorthEuropean);
            SetDivision(Division.Soldier);

            foreach (var layer in EnumExtensions.GetValuesList<ImageLayer>())
            {
                var index = 0;
                // Layers without an entry in DEFAULT_OR_EMPTY_LAYER keep whatever number they
                // already hold.
                if (Constants.DEFAULT_OR_EMPTY_LAYER.TryGetValue(layer, out index))
                    SetLayerImage(layer, index);

                // Reapplies the layer's current category so the view and dependent layers match;
                // layers without a category get null from GetLayerCategory, and SetLayerCategory
                // returns at once for them.
                SetLayerCategory(layer, GetLayerCategory(layer));
            }
        }

        /// <summary>
        /// Returns true only when ParsePortraitCode succeeded, after which every layer is
        /// re-rendered from the new model; a code equal to the model's own code is skipped.
        /// </summary>
        public bool TrySetupFromCode(string code)
        {
            if (_ignoreSetupFromCode)
                return false;

            if (code.Equals(_data.ToPortraitCode()))
            {
                //Already setuped
                return false;
            }

            var hasChanged = _data.ParsePortraitCode(code);

            if (hasChanged)
            {
                RefreshAll();
            }
            else
            {
                // On a rejected code the text area is overwritten with the model's current code,
                // and the flag keeps that rewrite from feeding back into this method.
                // ParsePortraitCode can assign Version before rejecting, so the written code may
                // carry the new version.
                _ignoreSetupFromCode = true;
                View.SetTextArea(_data.ToPortraitCode());
                _ignoreSetupFromCode = false;
            }

            return hasChanged;
        }

        /// <summary>
        /// Re-renders every ImageLayer from its stored number; each SetLayerImage call raises
        /// DataChanged, so one refresh raises it many times.
        /// </summary>
        void RefreshAll()
        {
            EnumExtensions.GetValuesList<ImageLayer>().ForEach(RefreshLayer);
        }

        /// <summary>
        /// Layers with no stored number, such as Hair_Back, read 0 from GetLayerImageNumber.
        /// </summary>
        void RefreshLayer(ImageLayer layer)
        {
            SetLayerImage(layer, GetLayerImageNumber(layer));
        }

        /// <summary>
        /// Steps a layer's image number by the direction's numeric value and wraps it within
        /// emptyValue to folderContentCount. With autoTypeScroll and a layer that has a category,
        /// running past either end switches to the neighbouring category instead of wrapping within
        /// the current one.
        /// </summary>
        public void NextImageLayer(ImageLayer layer, ScrollDirection direction = ScrollDirection.None, bool autoTypeScroll = false)
        {
            var emptyValue = Constants.DEFAULT_OR_EMPTY_LAYER[layer];
            // Hair_Grey counts as a single image, since its number only switches grey on or off.
            // The count is taken from the folder of the category in effect before any switch
            // below.
            var folderContentCount = layer == ImageLayer.Hair_Grey ? 1 : ImageFolderManager.GetFolderContentCount(GetLayerFolderPath(layer));
            var imageNumber = GetLayerImageNumber(layer) + ((int) direction);

            if (autoTypeScroll && direction != ScrollDirection.None && GetLayerCategory(layer) != null)
            {
                // Example: empty value 0, five images, current 0 and a step of -1 give -1, so the
                // previous category is chosen and the number jumps to 5; from 5, a step of +1
                // gives 6, so the next category starts at 0.
                if (imageNumber < emptyValue) //Going up
                {
                    var prevCat = GetLayerCategory(layer, -1);
                    SetLayerCategory(layer, prevCat.ToString());
                    imageNumber = folderContentCount;
                }
                else if (imageNumber > folderContentCount) //Going down
                {
                    var nextCat = GetLayerCategory(layer, 1);
                    SetLayerCategory(layer, nextCat.ToString());
                    imageNumber = emptyValue;
                }
            }
            else
            {
                //Reset back to none
                if (imageNumber < emptyValue)
                    imageNumber = folderContentCount;
                else if (imageNumber > folderContentCount)
                    imageNumber = emptyValue;
            }
            SetLayerImage(layer, imageNumber);
        }

        /// <summary>
        /// Shows one layer's image and records its number. The number is stored before DataChanged
        /// is raised, so hair and beret cascades from SetLayerImageNumber finish before this call's
        /// event.
        /// </summary>
        public void SetLayerImage(ImageLayer layer, int number)
        {
            if (layer == ImageLayer.Background)
                return;

            // Any nonzero request for the grey overlay becomes the current hair number, so grey
            // loads the file numbered like the hair.
            if (layer == ImageLayer.Hair_Grey)
                number = number == 0 ? 0 : _data.HairIndex;

            var folderPath = GetLayerFolderPath(layer);
            // Files are named by the number padded to three digits: 7 becomes 007 followed by the
            // image extension.
            var path = Path.Combine(folderPath, number.ToString("D3") + Constants.IMAGE_EXTENSION);

            // Number 0 means none and loads nothing.
            var image = number == 0 ? null : ImageFolderManager.TryGetImage(path);

            // When nothing loaded, either for 0 or for a missing file, the layer's default number
            // is tried instead, unless it is the number just tried. Example: a layer set to 0 with
            // a default of 1 shows 001 while the model still records 0.
            if (image == null && Constants.DEFAULT_OR_EMPTY_LAYER.ContainsKey(layer))
            {
                //try fallback to default image if set to none (0)
                var defaultIndex = Constants.DEFAULT_OR_EMPTY_LAYER[layer];

                if (defaultIndex != number)
                {
                    path = Path.Combine(folderPath, defaultIndex.ToString("D3") + Constants.IMAGE_EXTENSION);
                    image = ImageFolderManager.TryGetImage(path);
                }
            }
            Portrait.SetImageLayer(layer, image);
            // The requested number is stored, not the default that may have been shown.
            SetLayerImageNumber(layer, number);
            OnDataChanged(new HashData(_data.GetPortraitCode()));
        }

        /// <summary>
        /// A negative index picks a random image from the layer's folder, 0 picks the layer's
        /// default or empty number, and a positive index is used as given.
        /// </summary>
        public void SetLayerOrRandom(ImageLayer layer, int index = 0)
        {
            //-1 random 0 none
            if (index < 0)
            {
                var maxIndex = ImageFolderManager.GetFolderContentCount(GetLayerFolderPath(layer));
                // An empty folder falls back to the default number.
                if (maxIndex == 0 || index > maxIndex)
                {
                    index = Constants.DEFAULT_OR_EMPTY_LAYER[layer];
                }
                else
                {
                    // Passes 1 and maxIndex + 1 as the bounds to Constants.GetRandom.
                    index = Constants.GetRandom(1, maxIndex+1);
                }
            }
            else if (index == 0)
            {
                index = Constants.DEFAULT_OR_EMPTY_LAYER[layer];
            }            
            SetLayerImage(layer,index);
        }

        /// <summary>
        /// Every folder path starts with gender, so all layers are re-rendered.
        /// </summary>
        public void SetGender(Gender gender)
        {
            _data.Gender = gender;
            View.SetGender(gender);
            RefreshAll();
        }

        /// <summary>
        /// Swaps the colour choices offered for eyes, hair, eyebrows and facial hair to those
        /// listed for the ethnicity, then re-renders all layers, whose folders include ethnicity.
        /// </summary>
        public void SetEthnicity(Ethnicity ethnicity)
        {
            var eyesField = View.Fields[ImageLayer.Eyes] as DropdownFieldSelection;
            var hairField = View.Fields[ImageLayer.Hair] as DropdownFieldSelection;

            // The current eye and hair colours are read before the lists are replaced so SetKey
            // can reselect them afterwards.
            var eyesColourValue = _data.EyesType;
            var hairColourValue = _data.HairType;

            _data.Ethnicity = ethnicity;
            View.SetEthnicity(ethnicity);

            eyesField.SetValues(Constants.ETHNICITY_EYE_COLOURS[ethnicity].Select(c=>c.ToString()));
            eyesField.SetKey(eyesColourValue.ToString());

            // Materialised once because the same hair colour list feeds three fields.
            var hairColours = Constants.ETHNICITY_HAIR_COLOURS[ethnicity].Select(c => c.ToString()).ToList();

            hairField.SetValues(hairColours);

            View.Fields[ImageLayer.Eyebrows].SetValues(hairColours);

            View.Fields[ImageLayer.FacialHair].SetValues(hairColours);

            hairField.SetKey(hairColourValue.ToString());
            RefreshAll();
        }

        /// <summary>
        /// Only the Torso folder path includes the division, so only that layer is re-rendered.
        /// </summary>
        public void SetDivision(Division division)
        {
            _data.Division = division;
            RefreshLayer(ImageLayer.Torso);
        }

        /// <summary>
        /// Applies a category by name to a layer. With UpdateData the name is parsed
        /// case-insensitively into the model, and Enum.Parse throws for a name the enum lacks. The
        /// view is then told the value, layers whose folders use it are re-rendered, and the layer
        /// itself is re-rendered last.
        /// </summary>
        public void SetLayerCategory(ImageLayer layer, string category)
        {
            if (category == null)
                return;

            switch (layer)
            {
                case ImageLayer.Torso:
                    if (UpdateData)
                        _data.TorsoType = (Width) Enum.Parse(typeof (Width), category, true);
                    break;
                case ImageLayer.Ears:
                    if (UpdateData)
                        _data.EarsType = (Width) Enum.Parse(typeof (Width), category, true);
                    break;
                case ImageLayer.Head:
                    if (UpdateData)
                        _data.HeadType = (Width) Enum.Parse(typeof (Width), category, true);
                    // Ears, FacialHair and Stubble folders all include HeadType.
                    View.SetHeadWidth(_data.HeadType);

                    //Refresh all layers that were a head index change
                    RefreshLayer(ImageLayer.Ears);
                    RefreshLayer(ImageLayer.FacialHair);
                    RefreshLayer(ImageLayer.Stubble);
                    break;
                case ImageLayer.Nose:
                    if (UpdateData)
                        _data.NoseType = (NoseHeight) Enum.Parse(typeof (NoseHeight), category, true);
                    View.SetNoseHeight(_data.NoseType);
                    // The FacialHair folder includes NoseType.
                    RefreshLayer(ImageLayer.FacialHair);
                    break;
                case ImageLayer.Eyes:
                    if (UpdateData)
                        _data.EyesType = (EyesColour) Enum.Parse(typeof (EyesColour), category, true);
                    View.SetEyeColour(_data.EyesType);
                    break;
                case ImageLayer.Mouth:
                    break;
                case ImageLayer.Eyebrows:
                    if (UpdateData)
                        _data.EyebrowsType = (HairColour)Enum.Parse(typeof(HairColour), category, true);
                    View.SetEyebrows(_data.EyebrowsType);
                    break;
                case ImageLayer.Cosmetics:
                    break;
                case ImageLayer.Eyebags:
                    break;
                case ImageLayer.Hair:
                    if (UpdateData)
                        _data.HairType = (HairColour)Enum.Parse(typeof(HairColour), category, true);
                    View.SetHairColour(_data.HairType);
                    // Eyebrow and facial hair colours follow the hair colour through the Enum
                    // overload, which re-renders those layers too.
                    SetLayerCategory(ImageLayer.Eyebrows, _data.HairType);
                    SetLayerCategory(ImageLayer.FacialHair, _data.HairType);
                    //Refresh fallback/default image for head layer.
                    SetLayerImage(ImageLayer.Head, _data.HeadIndex);
                    // Grey stays off when its stored number is 0; otherwise it is redrawn with the
                    // hair number.
                    SetLayerImage(ImageLayer.Hair_Grey, _data.HairGreyIndex == 0 ? 0 : _data.HairIndex);
                    // The beret folder depends on the hair colour too.
                    RefreshLayer(ImageLayer.Beret);
                    break;
                case ImageLayer.FacialHair:
                    if (UpdateData)
                        _data.FacialHairType = (HairColour) Enum.Parse(typeof (HairColour), category, true);
                    View.SetFacialHair(_data.FacialHairType);
                    RefreshLayer(ImageLayer.Stubble);
                    break;
                case ImageLayer.Stubble:
                    break;
                case ImageLayer.Moles:
                    break;
                case ImageLayer.Beret:
                    break;
                case ImageLayer.Glasses:
                    break;
                default:
                    break;
            }

            RefreshLayer(layer);
        }

        /// <summary>
        /// ToString gives the value's name, the form the string overload parses.
        /// </summary>
        public void SetLayerCategory(ImageLayer layer, Enum category)
        {
            if (category == null)
                return;

            SetLayerCategory(layer, category.ToString());
        }

        /// <summary>
        /// Returns the layer's current category, or with next the neighbouring value taken
        /// cyclically through Next, so next -1 from the first value yields the last. Layers without
        /// a category return null, which NextImageLayer and SetDefaultPortrait use to skip category
        /// handling.
        /// </summary>
        public Enum GetLayerCategory(ImageLayer layer, int next = 0)
        {
            switch (layer)
            {
                case ImageLayer.Torso:
                    return _data.TorsoType.Next(next);
                case ImageLayer.Ears:
                    return _data.EarsType.Next(next);
                case ImageLayer.Head:
                    return _data.HeadType.Next(next);
                case ImageLayer.Nose:
                    return _data.NoseType.Next(next);
                case ImageLayer.Eyes:
                    return _data.EyesType.Next(next);
                case ImageLayer.Hair:
                    return _data.HairType.Next(next);
                case ImageLayer.FacialHair:
                    return _data.FacialHairType.Next(next);
                case ImageLayer.Eyebrows:
                    return _data.EyebrowsType.Next(next);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the folder holding a layer's numbered images from the model; each case adds the
        /// categories that layer's images vary by. Layers without a case, such as Background, get
        /// an empty string.
        /// </summary>
        private string GetLayerFolderPath(ImageLayer layer)
        {
            switch (layer)
            {
                case ImageLayer.Torso:
                    return ImageFolderManager.BuildPath(
                            _data.Gender,
                            _data.Ethnicity,
                            layer,
                            _data.Division,
                            _data.TorsoType
                        );
                
                case ImageLayer.Ears:
                    return ImageFolderManager.BuildPath(
                            _data.Gender,
                            _data.Ethnicity,
                            layer,
                            _data.HeadType
                        );

                case ImageLayer.Head: //Alt fallback for costume slot etc.
                    // Male portraits with hair numbers 15 to 20 inclusive take their head from a
                    // separate folder, where the layer name plus the suffix gives Head_bald. This
                    // is why a hair number change re-renders Head.
                    bool bald = (
                        _data.Gender == Gender.Male
                        && (_data.HairIndex >= 15 && _data.HairIndex <= 20)
                        );
                    if(bald)
                    {
                        return ImageFolderManager.BuildPath(
                            _data.Gender.ToString(),
                            _data.Ethnicity.ToString(),
                            layer + "_bald",
                            _data.HeadType.ToString()
                        );
                    }
                    return ImageFolderManager.BuildPath(
                            _data.Gender,
                            _data.Ethnicity,
                            layer,
                            _data.HeadType
                        );

                case ImageLayer.Nose:
                    return ImageFolderManager.BuildPath(
                            _data.Gender,
                            _data.Ethnicity,
                            layer,
                            _data.NoseType
                        );

                case ImageLayer.Eyes:
                    return ImageFolderManager.BuildPath(
                            _data.Gender,
                            _data.Ethnicity,
                            layer,
                            _data.EyesType
                        );

                case ImageLayer.Mouth:
                    return ImageFolderManager.BuildPath(
                            _data.Gender,
                            _data.Ethnicity,
                            layer
                        );

                case ImageLayer.Eyebrows:
                    return ImageFolderManager.BuildPath(
                        _data.Gender,
                        _data.Ethnicity,
                        layer,
                        _data.EyebrowsType
                    );

                case ImageLayer.Cosmetics:
                    return ImageFolderManager.BuildPath(
                        _data.Gender,
                        _data.Ethnicity,
                        layer
                    );
                case ImageLayer.Eyebags:
                    return ImageFolderManager.BuildPath(
                        _data.Gender,
                        _data.Ethnicity,
                        layer
                    );
                case ImageLayer.Hair:
                    return ImageFolderManager.BuildPath(
                            _data.Gender,
                            _data.Ethnicity,
                            layer,
                            _data.HairType
                        );
                    
                case ImageLayer.Hair_Grey:
                    return ImageFolderManager.BuildPath(
                            _data.Gender,
                            _data.Ethnicity,
                            layer
                        );
                // Facial hair varies by its colour, head width and nose height, which is why Head
                // and Nose category changes re-render it.
                case ImageLayer.FacialHair:
                    return ImageFolderManager.BuildPath(
                            _data.Gender,
                            _data.Ethnicity,
                            layer,
                            _data.FacialHairType,
                            _data.HeadType,
                            _data.NoseType
                        );
                case ImageLayer.Stubble:
                    return ImageFolderManager.BuildPath(
                            _data.Gender,
                            _data.Ethnicity,
                            layer,
                            _data.HeadType
                        );
                case ImageLayer.Moles:
                    return ImageFolderManager.BuildPath(
                            _data.Gender,
                            _data.Ethnicity,
                            layer
                        );
                // Beret and Hair_Back folders follow the hair colour, so a hair colour change
                // re-renders the beret.
                case ImageLayer.Beret:
                    return ImageFolderManager.BuildPath(
                            _data.Gender,
                            _data.Ethnicity,
                            layer,
                            _data.HairType
                        );
                case ImageLayer.Glasses:
                    return ImageFolderManager.BuildPath(
                            _data.Gender,
                            _data.Ethnicity,
                            layer
                        );
                case ImageLayer.Hair_Back:
                    return ImageFolderManager.BuildPath(
                            _data.Gender,
                            _data.Ethnicity,
                            layer,
                            _data.HairType
                        );
                default:
                    return "";
            }
        }

        #endregion

        #region Layers Index

        /// <summary>
        /// Writes a layer's number into the model. Hair and Beret also cascade into other layers,
        /// so this is not a plain setter; layers without a case, such as Hair_Back, store nothing.
        /// </summary>
        public void SetLayerImageNumber(ImageLayer layer, int index)
        {
            switch (layer)
            {
                case ImageLayer.Torso:
                    _data.TorsoIndex = index;
                    break;
                case ImageLayer.Ears:
                    _data.EarsIndex = index;
                    break;
                case ImageLayer.Head:
                    _data.HeadIndex = index;
                    break;
                case ImageLayer.Nose:
                    _data.NoseIndex = index;
                    break;
                case ImageLayer.Eyes:
                    _data.EyesIndex = index;
                    break;
                case ImageLayer.Mouth:
                    _data.MouthIndex = index;
                    break;
                case ImageLayer.Eyebrows:
                    _data.EyebrowsIndex = index;
                    break;
                case ImageLayer.Cosmetics:
                    _data.CosmeticsIndex = index;
                    break;
                case ImageLayer.Eyebags:
                    _data.EyebagsIndex = index;
                    break;
                case ImageLayer.Moles:
                    _data.MolesIndex = index;
                    break;
                case ImageLayer.Hair_Grey:
                    // Grey records the hair number when on and 0 when off, matching
                    // PortraitData.HairGreyIndex.
                    _data.HairGreyIndex = index > 0 ? _data.HairIndex : 0;
                    break;
                case ImageLayer.Hair:
                    // Stored before the Head re-render below, since the Head folder reads
                    // HairIndex for its bald variant.
                    _data.HairIndex = index;

                    SetLayerImage(ImageLayer.Head, _data.HeadIndex);
                    // Grey and back hair are redrawn to match the new hair number, and grey stays
                    // off if it was off.
                    SetLayerImage(ImageLayer.Hair_Grey, _data.HairGreyIndex == 0 ? 0 : index);
                    SetLayerImage(ImageLayer.Hair_Back, index);

                    // A non-empty hair clears the beret, and a non-empty beret clears the hair
                    // below. Each side resets the other to its empty number, which triggers
                    // nothing further, so the recursion ends after one step.
                    if(index != Constants.DEFAULT_OR_EMPTY_LAYER[layer])
                    {
                        var emptyBeret = Constants.DEFAULT_OR_EMPTY_LAYER[ImageLayer.Beret];
                        if (_data.BeretIndex != emptyBeret)
                        {
                            SetLayerImage(ImageLayer.Beret, emptyBeret);
                        }
                    }
                    break;
                case ImageLayer.FacialHair:
                    _data.FacialHairIndex = index;
                    break;
                case ImageLayer.Stubble:
                    _data.StubbleIndex = index;
                    break;
                case ImageLayer.Beret:
                    _data.BeretIndex = index;
                    if (index != Constants.DEFAULT_OR_EMPTY_LAYER[layer])
                        SetLayerImage(ImageLayer.Hair, Constants.DEFAULT_OR_EMPTY_LAYER[ImageLayer.Hair]);
                    break;
                case ImageLayer.Glasses:
                    _data.GlassesIndex = index;
                    break;
            }
        }

        /// <summary>
        /// Reads a layer's stored number; layers the model holds no number for return 0, the none
        /// value.
        /// </summary>
        public int GetLayerImageNumber(ImageLayer layer)
        {
            switch (layer)
            {
                case ImageLayer.Torso:
                    return _data.TorsoIndex;
                case ImageLayer.Ears:
                    return _data.EarsIndex;
                case ImageLayer.Head:
                    return _data.HeadIndex;
                case ImageLayer.Nose:
                    return _data.NoseIndex;
                case ImageLayer.Eyes:
                    return _data.EyesIndex;
                case ImageLayer.Mouth:
                    return _data.MouthIndex;
                case ImageLayer.Eyebrows:
                    return _data.EyebrowsIndex;
                case ImageLayer.Cosmetics:
                    return _data.CosmeticsIndex;
                case ImageLayer.Eyebags:
                    return _data.EyebagsIndex;
                case ImageLayer.Hair:
                    return _data.HairIndex;
                case ImageLayer.Hair_Grey:
                    return _data.HairGreyIndex;
                case ImageLayer.FacialHair:
                    return _data.FacialHairIndex;
                case ImageLayer.Moles:
                    return _data.MolesIndex;
                case ImageLayer.Beret:
                    return _data.BeretIndex;
                case ImageLayer.Glasses:
                    return _data.GlassesIndex;
                case ImageLayer.Stubble:
                    return _data.StubbleIndex;
                default:
                    return 0;
            }
        }

        #endregion

        /// <summary>
        /// The handler is copied first so an unsubscribe between the null check and the call cannot
        /// leave a null delegate to invoke.
        /// </summary>
        protected virtual void OnDataChanged(HashData e)
        {
            var handler = DataChanged;
            if (handler != null) handler(this, e);
        }
    }
}
