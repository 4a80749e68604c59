namespace HotfixTableName { }
