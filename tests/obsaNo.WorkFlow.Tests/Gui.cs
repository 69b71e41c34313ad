using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace obsaNo.WorkFlow.Tests
{
    /// <summary>Drives the forms as a user would: their handlers, mouse events, and the dialogs they open.</summary>
    public static class Gui
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static object Call(object target, string method, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            try { return type.GetMethod(method, Any).Invoke(target is Type ? null : target, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, Any).GetValue(target);
        }

        /// <summary>Raises MouseDown, MouseMove, MouseUp or MouseDoubleClick on a control at (x, y).</summary>
        public static void Mouse(Control control, string what, int x, int y)
        {
            Call(control, "OnMouse" + what, new MouseEventArgs(MouseButtons.Left, what == "DoubleClick" ? 2 : 1, x, y, 0));
        }

        /// <summary>Drags with the left button from one point to another.</summary>
        public static void Drag(Control control, int x1, int y1, int x2, int y2)
        {
            Mouse(control, "Down", x1, y1);
            Mouse(control, "Move", x2, y2);
            Mouse(control, "Up", x2, y2);
        }

        /// <summary>
        /// Runs an action; each modal dialog it opens is handed to onDialog (a message box is answered
        /// with answer instead), so no test waits on a dialog. Returns the message boxes' texts in order.
        /// </summary>
        public static List<string> Run(Action action, DialogResult answer = DialogResult.OK, Action<Form> onDialog = null)
        {
            List<string> texts = new List<string>();
            HashSet<Form> handled = new HashSet<Form>();
            Timer timer = new Timer();
            timer.Interval = 30;
            timer.Tick += delegate
            {
                foreach (Form form in Open())
                {
                    if (!form.Modal || !form.Visible || !handled.Add(form)) continue;
                    FieldInfo text = form.GetType().GetField("msgbox_text", Any);
                    if (text != null)
                    {
                        texts.Add((string)text.GetValue(form));
                        form.DialogResult = answer;
                    }
                    else
                    {
                        // Handled after this tick, so that the dialogs it opens are seen by the next ones.
                        Form dialog = form;
                        form.BeginInvoke((MethodInvoker)delegate
                        {
                            if (onDialog != null) onDialog(dialog);
                            if (dialog.Visible && dialog.DialogResult == DialogResult.None) dialog.DialogResult = DialogResult.Cancel;
                        });
                    }
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            return texts;
        }

        private static List<Form> Open()
        {
            List<Form> forms = new List<Form>();
            foreach (Form form in Application.OpenForms) forms.Add(form);
            return forms;
        }
    }
}
