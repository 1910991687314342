/*
 * Wraps a FieldSelection row around a dropdown loaded from its own xeto. Index or key requests are
 * mapped onto the dropdown, and any value it does not hold falls back to the first entry. Left and
 * Right are redeclared with new, so code typed as this class binds to these buttons.
 */
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Eto.Serialization.Xaml;

namespace X2CharacterCreator.Components
{
    public class DropdownFieldSelection : FieldSelection
    {
        public DropDown Dropdown;

        new public Button Left;
        new public Button Right;
        public DropdownFieldSelection()
        {
            XamlReader.Load(this);
        }

        /// <summary>
        /// Out-of-range indexes select entry 0. For example, with 3 items i=5 selects the first
        /// item.
        /// </summary>
        public override void SetIndex(int i)
        {
            if (Dropdown.SelectedIndex == i)
                return;
            if (i >= Dropdown.DataStore.Count())
                Dropdown.SelectedIndex = 0;
            else
                Dropdown.SelectedIndex = i;
        }
        /// <summary>
        /// A key missing from DataStore is not an error; SetIndex(0) selects the first option
        /// instead.
        /// </summary>
        public override void SetKey(string key)
        {
            if (Dropdown.SelectedKey == key)
                return;
            if (Dropdown.DataStore.Contains(key))
                Dropdown.SelectedKey = key;
            else
                SetIndex(0);
        }
        public override void SetValues(IEnumerable<object> values)
        {
            Dropdown.DataStore = values;
        }

    }
}
