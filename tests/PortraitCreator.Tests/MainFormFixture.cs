using System.Collections.Generic;
using System.Reflection;
using Eto.Drawing;
using Eto.Forms;
using X2CharacterCreator;
using X2CharacterCreator.Components;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PortraitCreator.Tests
{
    /// <summary>
    /// One main window for the whole run, made and shown as Program makes it: the form loads the
    /// embedded art once, as the program does at its start.
    /// </summary>
    public class MainFormFixture
    {
        public readonly MainForm Form;
        public readonly string CodeAtStart;
        public readonly List<Image> LayersAtStart;

        public MainFormFixture()
        {
            new Application(Eto.Platforms.WinForms);
            Form = new MainForm();
            CodeAtStart = Code;
            LayersAtStart = new List<Image>(Layers);
            Form.Show();
        }

        public string Code
        {
            get { return Private<TextArea>("textArea").Text; }
            set { Private<TextArea>("textArea").Text = value; }
        }

        /// <summary>The three-digit field at this position of the code, after the slash.</summary>
        public int CodeField(int index)
        {
            return int.Parse(Code.Split('/')[1].Substring(index * 3, 3));
        }

        public List<Image> Layers
        {
            get
            {
                var view = (MultipleImageView)Private<TableLayout>("imageLayout").Rows[0].Cells[0].Control;
                var field = typeof(MultipleImageView).GetField("Layers", BindingFlags.NonPublic | BindingFlags.Instance);
                return (List<Image>)field.GetValue(view);
            }
        }

        public DropdownFieldSelection DropdownField(ImageLayer layer)
        {
            return (DropdownFieldSelection)Form.Fields[layer];
        }

        public T Private<T>(string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }
    }

    [CollectionDefinition("MainForm")]
    public class MainFormCollection : ICollectionFixture<MainFormFixture>
    {
    }
}
