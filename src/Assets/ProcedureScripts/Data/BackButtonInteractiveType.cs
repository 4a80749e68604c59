public enum BackButtonInteractiveType {
    Response, //响应返回键
    Block, //阻挡返回键
    Ignore, //忽略返回键
}
