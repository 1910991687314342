/*
 * Base selector row with Left and Right buttons loaded from xeto. The virtual setters do nothing
 * here, so plain rows ignore SetIndex, SetKey and SetValues.
 */
using System.Collections.Generic;
using Eto.Forms;
using Eto.Serialization.Xaml;

namespace X2CharacterCreator.Components
{
    public class FieldSelection : Panel
    {
        public Button Left;
        public Button Right;
        public FieldSelection()
        {
            XamlReader.Load(this);
        }

        public virtual void SetIndex(int i)
        {
        }
        public virtual void SetKey(string key)
        {
        }
        public virtual void SetValues(IEnumerable<object> values)
        {
        }
    }
}
