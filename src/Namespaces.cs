// Namespaces that the code only imports.
namespace com.nucleus.gateway { }
namespace ZQTools { }
