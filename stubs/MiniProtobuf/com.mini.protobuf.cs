// Stand-in for the com.mini.protobuf library: MessageCenterMgr imports its namespace and calls none of its types.
namespace com.mini.protobuf { }
