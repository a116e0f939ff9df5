// Stand-in for the game's server: tournament records, tag-play stages, the TG event, its ranking and room indexes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        class Room
        {
            public int Last;
            public DateTime Pending;
        }

        readonly Dictionary<string, JsonObject> tournamentRecords = new Dictionary<string, JsonObject>();
        readonly Dictionary<string, JsonObject> rankingRecords = new Dictionary<string, JsonObject>();
        readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

        static readonly string[] Oses = { "android", "amazon", "ios", "other" };

        // Keeps each user's latest record per course.
        Reply RegisterTournamentRecord(Dictionary<string, string> f)
        {
            JsonObject record = JsonNode.Parse(Get(f, "json")).AsObject();
            record["userId"] = Get(f, "userId");
            tournamentRecords[Get(f, "userId") + "/" + record["courseId"]] = record;
            return Text("1");
        }

        // Others' records on the same course, nearest in level first.
        Reply GetTournamentOpponentsList(Dictionary<string, string> f)
        {
            string userId = Get(f, "userId");
            int course = GetInt(f, "courseId");
            int level = GetInt(f, "userLevel");
            JsonArray list = new JsonArray();
            IEnumerable<JsonObject> others = tournamentRecords.Values
                .Where(r => (string)r["userId"] != userId && (int)r["courseId"] == course)
                .OrderBy(r => Math.Abs((int)r["userLevel"] - level))
                .Take(19);
            foreach (JsonObject record in others)
            {
                JsonObject copy = record.DeepClone().AsObject();
                copy.Remove("userId");
                list.Add(copy);
            }
            return Json(list);
        }

        JsonObject WithVersions(JsonObject reply)
        {
            foreach (string os in Oses)
            {
                reply[os] = data["minVersionCode"].DeepClone();
            }
            return reply;
        }

        Reply TagPlayGetStage()
        {
            return Json(WithVersions(new JsonObject { ["stage"] = data["tagStages"].DeepClone() }));
        }

        // Event times are hours from now in data.json, answered in Japan time.
        string EventTime(string key)
        {
            return Stamp(Jst().AddHours((double)data["event"][key]));
        }

        Reply TGEventTop()
        {
            JsonNode e = data["event"];
            JsonObject reply = WithVersions(new JsonObject());
            foreach (string key in new[] { "eventId", "themeId", "gachaFixed", "waitTime", "closeTime", "openTime", "cost", "attribute", "nameJp", "targetTurn", "ap", "gold", "exp" })
            {
                reply[key] = e[key].DeepClone();
            }
            reply["ticket"] = ToJson(e["ticket"]);
            reply["deadline"] = EventTime("endHours");
            reply["nowTime"] = Stamp(Jst());
            reply["devideTime"] = EventTime("devideHours");
            return Json(reply);
        }

        Reply TGEventCheck()
        {
            JsonNode e = data["event"];
            JsonObject reply = new JsonObject();
            foreach (string key in new[] { "isTagEvent", "tagCardId", "tagEventName", "isEvent", "eventId", "themeId", "closeTime", "openTime" })
            {
                reply[key] = e[key].DeepClone();
            }
            reply["start"] = EventTime("startHours");
            reply["now"] = Stamp(Jst());
            reply["end"] = EventTime("endHours");
            return Json(reply);
        }

        Reply TGEventRankingRegister(Dictionary<string, string> f)
        {
            JsonObject record = new JsonObject { ["name"] = Get(f, "name"), ["userId"] = Get(f, "userId"), ["eventId"] = Get(f, "eventId") };
            foreach (string key in new[] { "cardId", "shori", "rensho", "rank", "monzetsu", "open", "entry", "battle", "gacha", "lose", "renshoBest", "rankBest", "fastest" })
            {
                record[key] = GetInt(f, key);
            }
            rankingRecords[Get(f, "eventId") + "/" + Get(f, "userId")] = record;
            return Text("1");
        }

        // all1..all4 = the event's records by rensho, rank, shori, monzetsu (descending); friend = the user's friends' records.
        Reply TGEventRanking(Dictionary<string, string> f)
        {
            string eventId = Get(f, "eventId");
            long me = GetId(f, "userId");
            List<JsonObject> records = rankingRecords.Values.Where(r => (string)r["eventId"] == eventId).ToList();
            List<JsonObject> friends = records.Where(r =>
            {
                long id;
                Link link = long.TryParse((string)r["userId"], out id) ? FindLink(me, id) : null;
                return link != null && link.Friend;
            }).ToList();
            JsonObject reply = new JsonObject { ["friend"] = Ranking(friends, "rensho") };
            string[] keys = { "rensho", "rank", "shori", "monzetsu" };
            for (int i = 0; i < keys.Length; i++)
            {
                reply["all" + (i + 1)] = Ranking(records, keys[i]);
            }
            return Json(reply);
        }

        static string Ranking(List<JsonObject> records, string key)
        {
            JsonArray list = new JsonArray();
            foreach (JsonObject r in records.OrderByDescending(r => (int)r[key]).Take(100))
            {
                list.Add(new JsonObject
                {
                    ["name"] = r["name"].DeepClone(),
                    ["cardId"] = r["cardId"].DeepClone(),
                    ["rank"] = r["rank"].DeepClone(),
                    ["rensho"] = r["rensho"].DeepClone(),
                    ["shori"] = r["shori"].DeepClone(),
                    ["monzetsu"] = r["monzetsu"].DeepClone(),
                    ["userId"] = r["userId"].DeepClone(),
                });
            }
            return ToJson(list);
        }

        // actionId 1: the next room index to create, or 0 (retry) while another index handed out in the last
        // 5 s is not yet reported created; actionId 2: the room was created.
        Reply TGEventRoom(Dictionary<string, string> f)
        {
            Room room;
            if (!rooms.TryGetValue(Get(f, "eventId"), out room))
            {
                room = new Room();
                rooms[Get(f, "eventId")] = room;
            }
            if (Get(f, "actionId") == "2")
            {
                room.Pending = DateTime.MinValue;
                return Text("1");
            }
            if (UtcNow() - room.Pending < TimeSpan.FromSeconds(5))
            {
                return Text("0");
            }
            room.Pending = UtcNow();
            room.Last++;
            return Text(room.Last.ToString());
        }
    }
}
