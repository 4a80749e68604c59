// Stand-in for the game's server: its tables and the CDN downloads built from them (config .bytes, I18N, asset bundle list).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Tables
    {
        public const int Islands = 8, IslandsPerScene = 4, BuildingNum = 5, MaxLevel = 5, MaxShield = 3;
        public const int BindReward = 100000;
        public const int EnergyMax = 50, EnergyVipMax = 70, EnergyRecover = 5, EnergyVipRecover = 6, EnergyTime = 3600;
        // FunctionUnlockConfig rows: bit i of a player's UnlockBits opens Functions[i] once he has FunctionStars[i] stars.
        public static readonly string[] Functions = { "bet", "superWheel", "pet", "mineShell", "dungeon", "family", "slingshot" };
        public static readonly int[] FunctionStars = { 5, 10, 15, 20, 25, 30, 40 };
        static readonly (string Type, long Value)[] Segments =
        {
            // The wheel has ten segments: coins for each star of the player (starMutiple); a help card for a friend (the social routes deal it).
            ("money", 5000), ("tili", 5), ("fire", 1), ("money", 20000), ("shield", 1), ("steal", 1), ("money", 50000), ("starMutiple", 1000), ("destiny", 10000), ("help", 1)
        };

        public static int Scenes { get { return (Islands + IslandsPerScene - 1) / IslandsPerScene; } }

        public static int SegmentCount { get { return Segments.Length; } }

        // The wheel's segment (0-based) on an island: coins (money, destiny) grow with the island, the rest stays.
        public static (string Type, long Value) Segment(int island, int index)
        {
            var s = Segments[index];
            return (s.Type, s.Type == "money" || s.Type == "destiny" ? s.Value * island : s.Value);
        }

        // Price of raising a building from level to level + 1; repairing costs it times the lost hp.
        public static long Price(int island, int building, int level)
        {
            return 2000L * island * (building + 1) * (level + 1);
        }

        public static int Coefficient(int island)
        {
            return 100 * island;
        }
    }

    public partial class Server
    {
        // A builder per config key; a part's routes may add or replace theirs. A key without one is served as its empty message.
        public readonly Dictionary<string, Func<object>> Configs = new Dictionary<string, Func<object>>();
        // ClientGeneral.bytes rows (DynamicConfigKeys); the union part sets the competition ports it listens on.
        public readonly Dictionary<string, string> ClientGeneral = new Dictionary<string, string>
        {
            ["UnionCompetitionTcpServerAddr"] = "127.0.0.1",
            ["UnionCompetitionUdpServerAddr"] = "127.0.0.1",
            // The game refreshes (game/update) when it comes back from 5 s or more in the background.
            ["UpdateTime"] = "5",
        };

        public string CdnRoot { get { return Root + "cdn/"; } }

        public static byte[] Proto(object message)
        {
            var stream = new MemoryStream();
            ProtoBuf.Serializer.NonGeneric.Serialize(stream, message);
            return stream.ToArray();
        }

        static string Hash(byte[] bytes)
        {
            return Convert.ToHexString(MD5.HashData(bytes)).Substring(0, 8).ToLowerInvariant();
        }

        static string FileName(Request r)
        {
            return r.Route.Substring(r.Route.LastIndexOf('/') + 1);
        }

        private void AddDownloads()
        {
            Configs[ConfigKeys.IslandConfig] = PlanetConfigs;
            Configs[ConfigKeys.IslandCoefficient] = CoefficientConfigs;
            Configs[ConfigKeys.WheelConfig] = WheelConfigs;
            Configs[ConfigKeys.EnergyWheelConfig] = EnergyWheelConfigs;
            Configs[ConfigKeys.MoneyWheelConfig] = MoneyWheelConfigs;
            Configs[ConfigKeys.AttackWheelConfig] = AttackWheelConfigs;
            Configs[ConfigKeys.BetMultiple] = BetConfigs;
            Configs[ConfigKeys.FunctionUnlockConfig] = UnlockConfigs;
            Configs[ConfigKeys.I18NRootConfig] = I18NConfigs;
            Configs[ConfigKeys.ClientGeneral] = ClientGeneralConfigs;
            Configs[ConfigKeys.WheelReportResultConfig] = SpineConfigs;
            Route("cdn/config", r => ConfigFile(FileName(r)));
            Route("cdn/i18n", I18N);
            Route("cdn/AssetBundles", r => FileName(r) == BundleConfigFile ? (object)BundleConfig() : new byte[0]);
        }

        // {CDN_ROOT}config/gaeBytes.json lists each config key's file name (content-hashed); the files are the protobuf messages.
        private object ConfigFile(string file)
        {
            var record = new JsonObject();
            foreach (var key in ConfigKeys.s_keyTypeDict)
            {
                Func<object> build;
                byte[] bytes = Proto(Configs.TryGetValue(key.Key, out build) ? build() : Activator.CreateInstance(key.Value));
                string name = Path.GetFileNameWithoutExtension(key.Key) + "-" + Hash(bytes) + ".bytes";
                if (name == file)
                    return bytes;
                record[key.Key] = name;
            }
            return file == RecordFile ? record : null;
        }

        static string RecordFile { get { return ConfigKeys.ConfigRecordJson + ".json"; } }

        static IEnumerable<int> AllIslands { get { return Enumerable.Range(1, Tables.Islands); } }

        static IEnumerable<(string Type, long Value)> Segments(int island)
        {
            return Enumerable.Range(0, Tables.SegmentCount).Select(i => Tables.Segment(island, i));
        }

        static object PlanetConfigs()
        {
            var configs = new pb.PlanetConfigAry();
            foreach (int island in AllIslands)
            {
                var row = new pb.PlanetConfig
                {
                    planetId = (uint)island,
                    tili = new pb.PlanetTiliItem { max = Tables.EnergyMax, recover = Tables.EnergyRecover, time = Tables.EnergyTime, vipMax = Tables.EnergyVipMax, vipRecover = Tables.EnergyVipRecover },
                    shield = new pb.PlanetShieldItem { max = Tables.MaxShield },
                    buildingNum = Tables.BuildingNum,
                    buildingLength = Tables.MaxLevel,
                    maxHP = 100,
                    repairRate = 1f,
                    handBook = Tables.BuildingNum,
                };
                for (int b = 0; b < Tables.BuildingNum; b++)
                {
                    var price = new pb.PlanetPriceItem();
                    for (int level = 0; level < Tables.MaxLevel; level++)
                        price.buildingPrice.Add((uint)Tables.Price(island, b, level));
                    row.price.Add(price);
                    row.totalPrice += (uint)price.buildingPrice.Sum(p => (long)p);
                }
                configs.ary.Add(row);
            }
            return configs;
        }

        static object CoefficientConfigs()
        {
            var configs = new pb.CoefficientConfigAry();
            foreach (int island in AllIslands)
                configs.ary.Add(new pb.CoefficientConfig { planetId = (uint)island, coefficient = (uint)Tables.Coefficient(island) });
            return configs;
        }

        // Keyed by the number of lit handbook islands + 1, which is the island the player is on.
        static object WheelConfigs()
        {
            var configs = new pb.ZhuanPanShowConfigAry();
            foreach (int island in AllIslands)
            {
                var row = new pb.ZhuanPanShowConfig { planetId = (uint)island };
                foreach (var s in Segments(island))
                    row.rand.Add(new pb.ZhuanPanShowItem { key = s.Type, value = s.Value });
                configs.ary.Add(row);
            }
            return configs;
        }

        static object EnergyWheelConfigs()
        {
            var configs = new pb.TiliWheelShowConfigAry();
            foreach (int island in AllIslands)
            {
                var row = new pb.TiliWheelShowConfig { planetId = (uint)island };
                row.rand.AddRange(Segments(island).Where(s => s.Type == "tili").Select(s => (uint)s.Value));
                configs.ary.Add(row);
            }
            return configs;
        }

        static object MoneyWheelConfigs()
        {
            var configs = new pb.MoneyWheelShowConfigAry();
            foreach (int island in AllIslands)
            {
                var row = new pb.MoneyWheelShowConfig { planetId = (uint)island };
                row.rand.AddRange(Segments(island).Where(s => s.Type == "money").Select(s => (uint)s.Value));
                configs.ary.Add(row);
            }
            return configs;
        }

        // What an attack can bring in on each island: a building's first level price.
        static object AttackWheelConfigs()
        {
            var configs = new pb.AttackWheelShowConfigAry();
            foreach (int island in AllIslands)
            {
                var row = new pb.AttackWheelShowConfig { planetId = (uint)island };
                for (int b = 0; b < Tables.BuildingNum; b++)
                    row.rand.Add(new pb.AttackWheelShowItem { key = "money", value = (uint)Tables.Price(island, b, 0) });
                configs.ary.Add(row);
            }
            return configs;
        }

        // Bet multiples open with the islands (2 on the first, 3 on the third, 5 on the fifth) and 10 for a VIP.
        static object BetConfigs()
        {
            var configs = new pb.BetMultipleConfigAry();
            int[] islands = { 1, 3, 5 }, multiples = { 2, 3, 5 };
            for (int i = 0; i < islands.Length; i++)
                configs.ary.Add(new pb.BetMultipleConfig { multiple = (uint)multiples[i], planet = (uint)islands[i], version = "1.0.0", conditionType = "planet" });
            configs.ary.Add(new pb.BetMultipleConfig { multiple = 10, version = "1.0.0", conditionType = "vip" });
            return configs;
        }

        static object UnlockConfigs()
        {
            var configs = new pb.FunctionUnlockConfigAry();
            for (int i = 0; i < Tables.Functions.Length; i++)
                configs.ary.Add(new pb.FunctionUnlockConfig { id = Tables.Functions[i], star = (uint)Tables.FunctionStars[i], index = (uint)i });
            return configs;
        }

        // Every app version gets a local per supported language, its bundle list at {CDN_ROOT}i18n/LANG.pbbytes (CoreRoutes.I18N).
        static object I18NConfigs()
        {
            var version = new pb.I18NVersionLocalConfig { version = "RegEx|.*" };
            foreach (string language in SupportedLanguages.ServerMap.Keys)
                version.ary.Add(new pb.I18NLocalConfig { name = language, resourcePath = I18NUrlProcessor.PlaceHolder_CdnRoot + "i18n/" + language + ".pbbytes", retrieverType = "http" });
            var configs = new pb.I18NVersionLocalConfigAry();
            configs.ary.Add(version);
            return configs;
        }

        // Spine.bytes: the results a player's friends are told of, and how often (s) the game asks for its friends again (their
        // gifts, who is online).
        static object SpineConfigs()
        {
            var config = new pb.SpineConfig { friendInterval = 20 };
            config.spine.AddRange(new[] { "maxMoney", "fire", "steal", "shield", "beAttack" });
            var configs = new pb.SpineConfigAry();
            configs.ary.Add(config);
            return configs;
        }

        object ClientGeneralConfigs()
        {
            var configs = new pb.ClientGeneralConfigAry();
            foreach (var row in ClientGeneral)
                configs.ary.Add(new pb.ClientGeneralConfig { key = row.Key, value = row.Value });
            return configs;
        }

        // {APP_ROOT}AssetBundles/PLATFORM/AssetBundleConfig-HASH.json: a bundle per island, scene, handbook page and map view, in
        // folders so that none is taken for one the app ships (Config.PackedAssetBundles). The bundles themselves are served empty:
        // the engine stand-in opens any bundle as blank placeholders.
        static JsonObject BundleConfig()
        {
            var islands = new JsonArray();
            foreach (int island in AllIslands)
                islands.Add(new JsonObject { ["island"] = "islands/island_" + island, ["ui_island"] = "islands/ui_island_" + island, ["map"] = "islands/map_" + island, ["English"] = "Island " + island, ["sceneIndex"] = (island - 1) / Tables.IslandsPerScene + 1 });
            var scenes = new JsonArray();
            var handbook = new JsonArray();
            for (int scene = 1; scene <= Tables.Scenes; scene++)
            {
                scenes.Add(new JsonObject { ["main_scene"] = "scenes/main_scene_" + scene, ["map_scene"] = "scenes/map_scene_" + scene, ["map_aerial_theme"] = "map/map_aerial_view_theme_" + scene, ["English"] = "Sea " + scene });
                handbook.Add(new JsonObject { ["id"] = scene - 1, ["roleCount"] = Tables.IslandsPerScene, ["page"] = "handbook/handbook_page_" + (scene - 1) });
            }
            var views = new JsonArray(new JsonObject { ["resource"] = "map/map_aerial_view_category_0", ["minThemeId"] = 1, ["maxOpenThemeId"] = Tables.Scenes });
            return new JsonObject { ["island"] = islands, ["scene"] = scenes, ["handbook"] = handbook, ["map_aerial_view_category"] = views, ["update"] = new JsonObject() };
        }

        static string BundleConfigFile
        {
            get { return "AssetBundleConfig-" + Hash(Encoding.UTF8.GetBytes(BundleConfig().ToJsonString())) + ".json"; }
        }
    }
}
