/*
 * Keeps the user's custom buttons in a public list in the order added; Delete removes the first
 * equal entry and does nothing if it is absent.
 */
using System.Collections.Generic;

namespace Moose
{
    /// <summary>
    /// The user's custom macro buttons.
    /// </summary>
    public class CustomButtons
    {
        public List<CustomButton> m_lstButtons = new List<CustomButton>();

        public void Add(CustomButton button)
        {
            m_lstButtons.Add(button);
        }

        public void Delete(CustomButton button)
        {
            m_lstButtons.Remove(button);
        }
    }
}
