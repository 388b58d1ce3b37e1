using OpenTK;
using System.Windows.Forms;

namespace Smithy
{
    class ModelViewer
    {
    }
}
