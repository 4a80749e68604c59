// Stand-in for Odin Inspector (Sirenix): the editor label attribute the game's fields carry; it changes nothing at run time.
using System;

namespace Sirenix.OdinInspector
{
    public class LabelTextAttribute : Attribute
    {
        public LabelTextAttribute(string text) { }
    }
}
