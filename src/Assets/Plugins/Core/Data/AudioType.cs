public enum AudioType {
    Sound, //音效
    Music, //音乐
}
