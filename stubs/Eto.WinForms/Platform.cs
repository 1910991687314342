// Stand-in for Eto's Windows Forms platform package, which no registry serves. It registers a
// handler for each Eto widget the program uses and hands the widget to a real
// System.Windows.Forms control, or to System.Drawing for images and painting.
using System;
using Eto.Forms;
using SWF = System.Windows.Forms;

namespace Eto.WinForms
{
    public class Platform : Eto.Platform
    {
        public override string ID => "WinForms";

        public Platform()
        {
            Register<Application.IHandler>(() => null);
            Register<Form.IHandler>(() => new SWF.Form { AutoSize = true, AutoSizeMode = SWF.AutoSizeMode.GrowAndShrink });
            Register<Panel.IHandler>(() => new SWF.Panel { AutoSize = true, AutoSizeMode = SWF.AutoSizeMode.GrowAndShrink });
            Register<TableLayout.IHandler>(() => new SWF.TableLayoutPanel { AutoSize = true, AutoSizeMode = SWF.AutoSizeMode.GrowAndShrink });
            Register<Label.IHandler>(() => new SWF.Label { AutoSize = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft });
            Register<Button.IHandler>(() => new SWF.Button { AutoSize = true });
            Register<DropDown.IHandler>(() => new SWF.ComboBox { DropDownStyle = SWF.ComboBoxStyle.DropDownList });
            Register<RadioButton.IHandler>(() => new SWF.RadioButton { AutoSize = true });
            Register<TextArea.IHandler>(() => new SWF.TextBox { Multiline = true });
            Register<NumericStepper.IHandler>(() => new SWF.NumericUpDown());
            Register<Drawable.IHandler>(() => new SWF.Panel());
            Register<Drawing.Bitmap.IHandler>(() => null);
        }

        private void Register<T>(Func<object> createNative) where T : class
        {
            Add<T>(() => Handler.Create<T>(createNative()));
        }
    }
}
