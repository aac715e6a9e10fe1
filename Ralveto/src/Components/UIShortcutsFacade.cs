/*
 * Calls a user-supplied action when Ctrl plus a key is pressed on the attached form. The Form
 * setter turns on KeyPreview and subscribes to KeyDown. The handler finds the Ctrl property named
 * after the pressed key by reflection and invokes it, unless Locked is set.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

namespace Ralveto.Components
{
    public class UIShortcutsFacade : Component
    {
        Form form;
        bool locked;

        [Browsable(true)]
        public Form Form
        {
            get { return form; }
            set
            {
                // A null value is ignored and leaves the current form in place.
                if (value != null)
                {
                    form = value;
                    // KeyPreview lets the form see key presses before the focused control handles
                    // them.
                    form.KeyPreview = true;
                    form.KeyDown += Form_KeyDown;
                }
            }
        }

        public bool Locked
        {
            get { return locked; }
            set
            {
                locked = value;
            }
        }

        /// <summary>
        /// Each action is found by name, so a property must be called Ctrl followed by the exact
        /// Keys member name, such as CtrlS for Keys.S or CtrlSubtract for Keys.Subtract.
        /// </summary>
        public Action CtrlA { get; set; }
        public Action CtrlB { get; set; }
        public Action CtrlC { get; set; }
        public Action CtrlD { get; set; }
        public Action CtrlE { get; set; }
        public Action CtrlF { get; set; }
        public Action CtrlG { get; set; }
        public Action CtrlH { get; set; }
        public Action CtrlI { get; set; }
        public Action CtrlJ { get; set; }
        public Action CtrlK { get; set; }
        public Action CtrlL { get; set; }
        public Action CtrlM { get; set; }
        public Action CtrlN { get; set; }
        public Action CtrlO { get; set; }
        public Action CtrlP { get; set; }
        public Action CtrlQ { get; set; }
        public Action CtrlR { get; set; }
        public Action CtrlS { get; set; }
        public Action CtrlT { get; set; }
        public Action CtrlU { get; set; }
        public Action CtrlV { get; set; }
        public Action CtrlX { get; set; }
        public Action CtrlY { get; set; }
        public Action CtrlW { get; set; }
        public Action CtrlZ { get; set; }
        public Action CtrlUp { get; set; }
        public Action CtrlDown { get; set; }
        public Action CtrlSubtract { get; set; }
        public Action CtrlAdd { get; set; }
        public Action CtrlSpace { get; set; }

        void Form_KeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must be exactly Control, so Ctrl+Shift combinations are ignored, and
            // pressing Ctrl by itself is skipped.
            if (e.Modifiers == Keys.Control && e.KeyCode != Keys.ControlKey && !Locked)
            {
                // Example: Ctrl+Up looks up CtrlUp. Ctrl+1 looks up CtrlD1, which does not exist,
                // so nothing runs; a property left unset also yields null.
                Action handler = GetType().GetProperty(String.Format("Ctrl{0}", e.KeyCode))?.GetValue(this) as Action;
                if (handler != null) handler();
            }
        }
    }
}
