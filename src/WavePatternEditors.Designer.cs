using System.Windows.Forms;
using Agilent.B1500.Common;
using Agilent.B1500.Nls;
using Agilent.B1500.Graphing;
using Agilent.B1500.Test.Methods.ServiceInterface.PrimitiveTest.AlwgEditor;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
    public partial class WavePatternEditors
    {
    }
}
