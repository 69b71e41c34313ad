/*
 * Starts the workflow designer. A named mutex turns away a second instance, and the program then
 * checks that Options.xml exists in the executable's folder. It loads that file into Tools.Options
 * and applies the skin named by its Skin entry. The main WorkFlowForm opens only after the login
 * dialog returns OK.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using DevExpress.LookAndFeel;
using System.IO;
using BraraTia.Utils;

namespace obsaNo.WorkFlow
{
    public static class StartPoint
	{
        [STAThread] 
		static void Main() 
		{
            try
            {
                // The mutex lives in a static field, so it stays alive as long as the process.
                // mutexWasCreated is false when another process already holds the name.
                myMutex = new System.Threading.Mutex(requestInitialOwnership,
                                   "lorvaRa", out mutexWasCreated);
                if (!(requestInitialOwnership && mutexWasCreated))
                {
                    MessageBox.Show("工作流设计器已经在运行了", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (File.Exists(FileHelper.CurrentProcessDirectory + "Options.xml") == false)
            {
                MessageBox.Show("配置文件 Options.xml 丢失", "异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Sets the Simplified Chinese UI culture before any form is created.
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("zh-CHS");

            Tools.Options = new XmlOptions();
            Tools.Options.Load(FileHelper.CurrentProcessDirectory + "Options.xml");

            DevExpress.Skins.SkinManager.EnableFormSkins();
            UserLookAndFeel.Default.SetSkinStyle(Tools.Options["Skin"].Value);

            LoginForm loginFrm = new LoginForm();
            if (loginFrm.ShowDialog() == DialogResult.OK)
                Application.Run(new WorkFlowForm());
        }
        static bool requestInitialOwnership = true;
        static Mutex myMutex = null;
        static bool mutexWasCreated = false;
    }
}
