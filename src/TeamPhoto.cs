/*
 * Shows the image resource stretched over a 400 by 300 tool window that stays out of the taskbar,
 * closing the form when the image is clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
    /// <summary>
    /// The photo of the BrariVan! team; a click closes it.
    /// </summary>
    public class TeamPhoto : Form
    {
        public TeamPhoto()
        {
            Text = "The BrariVan! Team";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 300);

            // StretchImage fits the image to the client area without keeping its proportions.
            PictureBox photo = new PictureBox
            {
                Image = Properties.Resources.AboutBoxBackground,
                SizeMode = PictureBoxSizeMode.StretchImage,
                Dock = DockStyle.Fill
            };
            photo.Click += (sender, e) => Close();
            Controls.Add(photo);
        }
    }
}
