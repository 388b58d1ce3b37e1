/*
 * Opens a window that parses the given scene file, ray-traces it and shows the image beside a
 * multiline text box collecting the parser's log, then sizes the window to fit both side by side.
 */
using System.Windows.Forms;

namespace Smithy
{
    class ModelViewer : Form
    {
        public ModelViewer(string sceneFile)
        {
            TextBox debug = new TextBox();
            debug.Multiline = true;
            debug.ScrollBars = ScrollBars.Both;
            debug.Dock = DockStyle.Left;
            debug.Width = 400;
            PictureBox picture = new PictureBox();
            picture.Dock = DockStyle.Fill;
            this.Controls.Add(picture);
            this.Controls.Add(debug);
            this.Text = sceneFile;

            World world = new SceneParser().parse(sceneFile, debug);
            picture.Image = world.rayTrace(4);
            this.ClientSize = new System.Drawing.Size(debug.Width + picture.Image.Width, picture.Image.Height);
        }
    }
}
