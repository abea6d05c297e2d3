/*
 * Holds one user-defined remote button: a display name, the macro text it sends, an optional
 * description and a visibility flag, all exposed as plain read/write properties with no checks on
 * what is stored. The popcorn context menu lists only visible buttons with a non-empty name, and
 * uses the description as the tooltip or the macro when the description is null or empty.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Moose
{
    /// <summary>
    /// A CustomButton links a Name and an optional Description to a Macro.
    /// </summary>
    public class CustomButton
    {
        private string m_sName = "";
        private string m_sMacro = "";
        /// <summary>
        /// Neither constructor sets this, so it stays null until it is assigned.
        /// </summary>
        private string m_sDescription;

        private bool m_bVisible = true;

        public CustomButton()
        {
            m_sName = "";
            m_sMacro = "";
            m_bVisible = true;
        }

        /// <summary>
        /// The arguments are stored as given; a null name or macro is not replaced by an empty
        /// string.
        /// </summary>
        public CustomButton(string sName, string sMacro)
        {
            m_sName = sName;
            m_sMacro = sMacro;
            m_bVisible = true;
        }

        public string Name
        {
            get
            {
                return m_sName;
            }

            set
            {
                m_sName = value;
            }
        }

        public string Macro
        {
            get
            {
                return m_sMacro;
            }

            set
            {
                m_sMacro = value;
            }
        }

        public string Description
        {
            get
            {
                return m_sDescription;
            }

            set
            {
                m_sDescription = value;
            }
        }

        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                m_bVisible = value;
            }
        }
    }
}
