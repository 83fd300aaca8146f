// Namespaces that files import but that hold no type of their own.
namespace HyperCasual.Debugger { }
namespace HyperCasual.Gameplay { }
namespace HyperCasual.Save { }
namespace HyperCasual.Effectors { }
namespace HyperCasual.Statistics { }
namespace HyperCasual.IO { }
