/*
 * Property attribute that carries one caller-supplied string, stored unchanged in a public field.
 */
using UnityEngine;

namespace HyperCasual.Attributes
{
    public class Label : PropertyAttribute
    {
        public string label;

        public Label(string label)
        {
            this.label = label;
        }
    }
}
