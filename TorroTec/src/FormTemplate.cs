/*
 * Base of every form of the program and the library. It carries the two display settings that
 * the program sets once for all forms (the screen font and the right-to-left reading order) and
 * gives each form one place, ApplyTranslations, where it puts its localised captions; that
 * method runs when the form loads and again when the language changes. On loading, a fixed-size
 * label shorter than one line of its text is made one line high, so that Mono shows its text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TorroTec
{
    /// <summary>
    /// Common base form: applies the screen font and the reading order, and calls
    /// <see cref="ApplyTranslations"/> when the form loads.
    /// </summary>
    public class FormTemplate : Form
    {
        /// <summary>
        /// Font given to every form created after it is set; null keeps the default font.
        /// </summary>
        public static Font ScreenFont { get; set; }

        /// <summary>
        /// Reading order of the current language, given to every form created after it is set.
        /// </summary>
        public static RightToLeft Global_RightToLeft { get; set; } = RightToLeft.No;

        /// <summary>
        /// Takes the screen font and the reading order before the designer code of the derived
        /// form runs, so a designer line such as <c>Font = Font</c> keeps the screen font.
        /// </summary>
        public FormTemplate()
        {
            if (ScreenFont != null)
            {
                Font = ScreenFont;
            }
            RightToLeft = Global_RightToLeft;
            RightToLeftLayout = Global_RightToLeft == RightToLeft.Yes;
        }

        /// <summary>
        /// Puts the localised texts on the form's caption and controls; the forms override it.
        /// </summary>
        protected virtual void ApplyTranslations()
        {
        }

        /// <summary>
        /// Applies the translations before the form's own Load handlers run.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            ApplyTranslations();
            ShowLabelText(this);
            base.OnLoad(e);
        }

        /// <summary>
        /// Gives each label of a fixed size at least its preferred height, that of one line of its
        /// text. Mono draws no line of a label that does not fit whole, and its fonts and its
        /// scaling of the forms' heights leave many one-line labels shorter than that.
        /// </summary>
        private static void ShowLabelText(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is Label label && !label.AutoSize && label.Height < label.PreferredHeight)
                {
                    label.Height = label.PreferredHeight;
                }
                ShowLabelText(control);
            }
        }
    }
}
