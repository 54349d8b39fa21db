// Stand-in for EasyEXPERT's framework assemblies: the namespaces that the editor's
// files import but take no type from. Declaring them lets those usings compile.
namespace Agilent.B1500.Common { }
namespace Agilent.B1500.Graphing { }
namespace Agilent.B1500.InterOpModels { }
namespace Agilent.B1500.DataModels.InterOp { }
namespace Agilent.B1500.GuiModels.GuiInterface.PropertyHolders { }
namespace Agilent.B1500.GuiModels.GuiInterface.Applications { }
namespace Agilent.B1500.Test.Methods.ServiceInterface.PrimitiveTest.AlwgEditor { }
