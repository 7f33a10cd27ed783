/*
 * Borderless splash form, centered on screen and kept out of the taskbar. It has a 428 by 290
 * client area, a stretched background image and a bold centered title.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BrariVan.Application.TechnicianClient.TechnicianClient.UI
{
    /// <summary>
    /// The splash screen shown while the client starts.
    /// </summary>
    public class BrariVanSplash : Form
    {
        public BrariVanSplash()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ClientSize = new Size(428, 290);
            BackgroundImage = Properties.Resources.Login_Background;
            BackgroundImageLayout = ImageLayout.Stretch;
            // A transparent, fill-docked label covers the whole form, so its centered text sits in
            // the middle of the image.
            Controls.Add(new Label
            {
                Text = "BrariVan! Technician Client",
                Font = new Font("Tahoma", 14F, FontStyle.Bold),
                BackColor = Color.Transparent,
                TextAlign = ContentAlignment.MiddleCenter,
                Dock = DockStyle.Fill
            });
        }
    }
}
