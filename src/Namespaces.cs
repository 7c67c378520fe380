// Namespaces that the code only imports.
namespace com.nucleus.gateway { }
namespace ZQTools { }
namespace COK.ZyRes { }
namespace COK.CFG { }
namespace BaseData { }
namespace SPDef { }
namespace DataCenter { }
namespace SPStruct { }
namespace Panel { }
