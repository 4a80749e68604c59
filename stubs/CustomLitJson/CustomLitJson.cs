// Stand-in for CustomLitJson (a LitJson fork): UIPreviewVersion imports its namespace and calls none of its types.
namespace CustomLitJson { }
