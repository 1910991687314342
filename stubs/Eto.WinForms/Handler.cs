// Part of the stand-in for Eto's Windows Forms platform package. One DispatchProxy answers for
// every Eto handler interface: setters store their value and getters return it, or the type's
// default, while the members the program reaches are mapped onto the native object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Eto.Drawing;
using Eto.Forms;
using SD = System.Drawing;
using SWF = System.Windows.Forms;

namespace Eto.WinForms
{
    public class Handler : DispatchProxy
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private object _native;
        private Widget _widget;

        public static T Create<T>(object native)
        {
            var handler = Create<T, Handler>();
            ((Handler)(object)handler)._native = native;
            return handler;
        }

        private static object NativeOf(object widget)
        {
            return ((Handler)((IHandlerSource)widget).Handler)._native;
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            var control = _native as SWF.Control;
            switch (method.Name)
            {
                case "set_Widget":
                    _widget = (Widget)args[0];
                    return null;
                case "get_Widget":
                    return _widget;
                case "Initialize":
                    AttachNativeEvents();
                    return null;
                case "Run":
                    // Eto's core shows the main form when the application reports it is initialized.
                    ((Application.ICallback)Callback).OnInitialized((Application)_widget, EventArgs.Empty);
                    SWF.Application.Run((SWF.Form)NativeOf(((Application)_widget).MainForm));
                    return null;
                case "get_RecurseToChildren":
                    return true;
                case "get_VisualControls":
                    return (_widget as Container)?.Controls ?? Enumerable.Empty<Control>();
                case "Show":
                    control.Show();
                    return null;
                case "set_Title":
                case "set_Text":
                    control.Text = (string)args[0];
                    return null;
                case "get_Text":
                    return control.Text;
                case "set_Resizable":
                    var form = (SWF.Form)control;
                    form.FormBorderStyle = (bool)args[0] ? SWF.FormBorderStyle.Sizable : SWF.FormBorderStyle.FixedSingle;
                    form.MaximizeBox = (bool)args[0];
                    break;
                case "set_Content":
                    control.Controls.Clear();
                    if (args[0] != null)
                        control.Controls.Add((SWF.Control)NativeOf(args[0]));
                    break;
                case "set_Padding":
                    var padding = (Padding)args[0];
                    control.Padding = new SWF.Padding(padding.Left, padding.Top, padding.Right, padding.Bottom);
                    break;
                case "CreateControl":
                    var table = (SWF.TableLayoutPanel)control;
                    table.ColumnCount = (int)args[0];
                    table.RowCount = (int)args[1];
                    for (var column = 0; column < table.ColumnCount; column++)
                        table.ColumnStyles.Add(new SWF.ColumnStyle(SWF.SizeType.AutoSize));
                    for (var row = 0; row < table.RowCount; row++)
                        table.RowStyles.Add(new SWF.RowStyle(SWF.SizeType.AutoSize));
                    return null;
                case "Add":
                    if (args[0] == null)
                        return null;
                    var child = (SWF.Control)NativeOf(args[0]);
                    var spacing = Get<Size>("Spacing");
                    child.Margin = new SWF.Padding(0, 0, spacing.Width, spacing.Height);
                    child.Dock = SWF.DockStyle.Fill;
                    ((SWF.TableLayoutPanel)control).Controls.Add(child, (int)args[1], (int)args[2]);
                    return null;
                case "set_Size":
                    var size = (Size)args[0];
                    control.AutoSize = false;
                    control.Size = new SD.Size(size.Width, size.Height);
                    return null;
                case "get_Size":
                    if (_native is SD.Image nativeImage)
                        return new Size(nativeImage.Width, nativeImage.Height);
                    return new Size(control.Width, control.Height);
                case "get_Visible":
                    return Get<bool?>("Visible") ?? true;
                case "set_Visible":
                    control.Visible = (bool)args[0];
                    break;
                case "get_Enabled":
                    return control.Enabled;
                case "set_Enabled":
                    control.Enabled = (bool)args[0];
                    return null;
                case "set_DataStore":
                    SetDataStore((SWF.ComboBox)control, (IEnumerable<object>)args[0]);
                    break;
                case "get_SelectedIndex":
                    return ((SWF.ComboBox)control).SelectedIndex;
                case "set_SelectedIndex":
                    ((SWF.ComboBox)control).SelectedIndex = (int)args[0];
                    return null;
                case "get_Checked":
                    return ((SWF.RadioButton)control).Checked;
                case "set_Checked":
                    ((SWF.RadioButton)control).Checked = (bool)args[0];
                    return null;
                case "get_Value":
                    return (double)((SWF.NumericUpDown)control).Value;
                case "set_Value":
                    ((SWF.NumericUpDown)control).Value = (decimal)(double)args[0];
                    return null;
                case "set_MinValue":
                    ((SWF.NumericUpDown)control).Minimum = (decimal)(double)args[0];
                    break;
                case "set_MaxValue":
                    ((SWF.NumericUpDown)control).Maximum = (decimal)(double)args[0];
                    break;
                // This only queues a repaint of the whole control and ignores the rectangle
                // passed, unlike Eto's Drawable.Update, which repaints the given rectangle at
                // once.
                case "Update":
                    control.Invalidate();
                    return null;
                // In this stub, only a bitmap read from a single stream gets a native image. A
                // bitmap made from a size or from any other arguments keeps none, unlike Eto,
                // which builds an image for each of its Bitmap constructors.
                case "Create":
                    if (args.Length == 1 && args[0] is Stream stream)
                        using (var image = SD.Image.FromStream(stream))
                            _native = new SD.Bitmap(image);
                    return null;
                case "ScaleTransform":
                    ((SD.Graphics)_native).ScaleTransform((float)args[0], (float)args[1]);
                    return null;
                // Draws at the x and y given, at the image's own size. Any width and height passed
                // are ignored here, whereas Eto scales the image to them.
                case "DrawImage":
                    var bitmap = (SD.Image)NativeOf(args[0]);
                    ((SD.Graphics)_native).DrawImage(bitmap, (float)args[1], (float)args[2], bitmap.Width, bitmap.Height);
                    return null;
            }

            if (method.Name.StartsWith("set_"))
            {
                _values[method.Name.Substring(4)] = args[0];
                return null;
            }
            if (method.Name.StartsWith("get_") && _values.TryGetValue(method.Name.Substring(4), out var value))
                return value;
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void)
                ? Activator.CreateInstance(method.ReturnType)
                : null;
        }

        private T Get<T>(string property)
        {
            return _values.TryGetValue(property, out var value) ? (T)value : default(T);
        }

        /// <summary>
        /// As in Windows Forms, replacing the items of a dropdown that had a selection clears it
        /// and raises SelectedIndexChanged; a dropdown with nothing selected raises nothing.
        /// </summary>
        private void SetDataStore(SWF.ComboBox combo, IEnumerable<object> items)
        {
            var textBinding = ((ListControl)_widget).ItemTextBinding;
            combo.SelectedIndex = -1;
            combo.Items.Clear();
            combo.Items.AddRange(items.Select(item => (object)textBinding.GetValue(item)).ToArray());
        }

        /// <summary>
        /// Native events are always forwarded to the widget's callback, since some Eto events
        /// never ask their handler to attach them.
        /// </summary>
        private void AttachNativeEvents()
        {
            var widget = _widget;
            switch (_native)
            {
                case SWF.Button button:
                    button.Click += (sender, e) => ((Button.ICallback)Callback).OnClick((Button)widget, EventArgs.Empty);
                    break;
                case SWF.ComboBox combo:
                    combo.SelectedIndexChanged += (sender, e) =>
                        ((ListControl.ICallback)Callback).OnSelectedIndexChanged((ListControl)widget, EventArgs.Empty);
                    break;
                case SWF.RadioButton radio:
                    radio.CheckedChanged += (sender, e) =>
                        ((RadioButton.ICallback)Callback).OnCheckedChanged((RadioButton)widget, EventArgs.Empty);
                    break;
                case SWF.TextBox text:
                    text.TextChanged += (sender, e) =>
                        ((TextControl.ICallback)Callback).OnTextChanged((TextControl)widget, EventArgs.Empty);
                    break;
                case SWF.Panel canvas when widget is Drawable:
                    canvas.Paint += (sender, e) =>
                    {
                        var clip = new RectangleF(e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Width, e.ClipRectangle.Height);
                        var graphics = new Graphics(Create<Graphics.IHandler>(e.Graphics));
                        ((Drawable.ICallback)Callback).OnPaint((Drawable)widget, new PaintEventArgs(graphics, clip));
                    };
                    break;
            }
        }

        private object Callback => ((ICallbackSource)_widget).Callback;
    }
}
