// Namespaces that files of the game import from other projects while using nothing in them.
// Declaring each once, empty, lets those using lines compile.
namespace PaperioNetwork { }
namespace libx { }
namespace SurvivalCardEx { }
namespace ProtocolBuffer.Club.Battle { }
namespace Global { }
namespace Messages { }
namespace Com.Game { }
namespace P31 { }
