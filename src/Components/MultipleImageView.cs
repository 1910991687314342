/*
 * Stacks several images into one picture. A list holds one slot per layer, callers fill or replace
 * slots by int or ImageLayer index, and each change repaints the whole control. Painting draws the
 * non-null slots at the origin in list order, so higher indexes cover lower ones, all at 75%
 * scale.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;

namespace X2CharacterCreator.Components
{
    public class MultipleImageView : Drawable
    {
        /// <summary>
        /// The slot index is the layer number; null slots stay in the list so that later indexes
        /// keep their position.
        /// </summary>
        private readonly List<Image> Layers;

        public MultipleImageView()
        {
            InitializeComponent();

            Layers = new List<Image>();
        }
        public void Redraw()
        {
            Update(Bounds);
        }
        /// <summary>
        /// Pre-fills the given number of null slots, 18 when MainForm passes the ImageLayer count,
        /// so SetImageLayer works at once. The parameterless constructor starts empty, and
        /// SetImageLayer returns false there until AddImage adds slots.
        /// </summary>
        public MultipleImageView(int layers = 1)
        {
            InitializeComponent();

            Layers = new List<Image>();
            for (int i = 0; i < layers; ++i)
            {
                Layers.Add(null);
            }
        }

        /// <summary>
        /// Appends above all existing slots and returns the new index; after new
        /// MultipleImageView(18) the first call returns 18.
        /// </summary>
        public int AddImage(Image image)
        {
            Layers.Add(image);
            return Layers.Count - 1;
        }

        /// <summary>
        /// Returns false without repainting when the layer number is past the last slot.
        /// </summary>
        public bool SetImageLayer(ImageLayer layer, Image image)
        {
            if ((int)layer >= Layers.Count)
                return false;

            Layers[(int)layer] = image;
            Update(Bounds);
            return true;
        }
        public bool SetImageLayer(int layer, Image image)
        {
            if (layer >= Layers.Count)
                return false;

            Layers[layer] = image;
            Update(Bounds);
            return true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Images are pre-rendered, so we can just scale the canvas instead of the individual image
            e.Graphics.ScaleTransform(0.75f);
            // Drawing order is list order, so Glasses (17) ends on top of Background (0).
            foreach (Image layer in Layers)
            {
                if (layer == null)
                    continue;
                e.Graphics.DrawImage(layer, 0, 0);
            }
        }

        private void InitializeComponent()
        {
        }
    }
}
