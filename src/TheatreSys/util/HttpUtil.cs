/*
 * Shows a modal folder picker; any result other than OK gives the empty string, and the using
 * block disposes the picker on both paths.
 */
using System.Windows.Forms;

namespace TheatreSys.util
{
    public class HttpUtil
    {
        /// <summary>
        /// 选择保存文件夹，取消时返回 ""
        /// </summary>
        public static string SelectPath()
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : "";
            }
        }
    }
}
