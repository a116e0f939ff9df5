// Stand-in for the game's server: friend details, requests, friendships and cheers between the user ids it knows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        // From applied to To; Friend once accepted.
        class Link
        {
            public long From;
            public long To;
            public bool Friend;
            public string Date;
        }

        readonly Dictionary<long, JsonObject> details = new Dictionary<long, JsonObject>();
        readonly List<Link> links = new List<Link>();
        readonly HashSet<string> cheers = new HashSet<string>();

        Link FindLink(long a, long b)
        {
            return links.Find(l => (l.From == a && l.To == b) || (l.From == b && l.To == a));
        }

        static long GetId(Dictionary<string, string> f, string key)
        {
            long value;
            return long.TryParse(Get(f, key), out value) ? value : 0;
        }

        static List<long> GetIdList(Dictionary<string, string> f)
        {
            List<long> ids = new List<long>();
            foreach (JsonNode node in JsonNode.Parse(Get(f, "toIdList")).AsArray())
            {
                ids.Add(long.Parse(node.GetValueKind() == System.Text.Json.JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString()));
            }
            return ids;
        }

        static string CheerKey(long from, long to, DateTime day)
        {
            return from + ">" + to + "@" + day.ToString("yyyyMMdd");
        }

        // Stores the user's detail with dateStr = now (the last login the others see).
        Reply FriendDetailRegister(Dictionary<string, string> f)
        {
            JsonObject detail = JsonNode.Parse(Get(f, "detail")).AsObject();
            detail["dateStr"] = Stamp(Jst());
            details[GetId(f, "fromId")] = detail;
            return Text("1");
        }

        Reply FriendGetRelation(Dictionary<string, string> f)
        {
            long me = GetId(f, "fromId");
            DateTime today = Jst().Date;
            JsonArray relations = new JsonArray();
            JsonArray detailList = new JsonArray();
            foreach (Link link in links.Where(l => l.From == me || l.To == me))
            {
                long other = link.From == me ? link.To : link.From;
                relations.Add(new JsonObject
                {
                    ["fromId"] = other,
                    ["todayCheer"] = cheers.Contains(CheerKey(other, me, today)) ? 1 : 0,
                    ["yesterdayCheer"] = cheers.Contains(CheerKey(other, me, today.AddDays(-1))) ? 1 : 0,
                    ["isFriend"] = link.Friend ? 1 : 0,
                    ["date"] = link.Date,
                });
                if (details.ContainsKey(other))
                {
                    detailList.Add(details[other].DeepClone());
                }
            }
            return Json(new JsonObject
            {
                ["relationList"] = ToJson(relations),
                ["detailList"] = ToJson(detailList),
                ["time"] = Stamp(Jst()),
            });
        }

        // Up to ten other players, the most recently seen first.
        Reply FriendGetHelper(Dictionary<string, string> f)
        {
            long me = GetId(f, "fromId");
            JsonArray helpers = new JsonArray();
            foreach (KeyValuePair<long, JsonObject> pair in details.Where(d => d.Key != me).OrderByDescending(d => (string)d.Value["dateStr"]).Take(10))
            {
                helpers.Add(pair.Value.DeepClone());
            }
            return Json(helpers);
        }

        Reply FriendRelationApply(Dictionary<string, string> f)
        {
            long me = GetId(f, "fromId");
            long to = GetId(f, "toId");
            if (to == me || !details.ContainsKey(to))
            {
                return Text("0");
            }
            if (FindLink(me, to) != null)
            {
                return Text("2");
            }
            links.Add(new Link { From = me, To = to, Date = Stamp(Jst()) });
            return Json(details[to].DeepClone());
        }

        Reply FriendRelationAccept(Dictionary<string, string> f)
        {
            long me = GetId(f, "fromId");
            bool any = false;
            foreach (long id in GetIdList(f))
            {
                Link link = FindLink(me, id);
                if (link != null && (link.To == me || link.Friend))
                {
                    link.Friend = true;
                    link.Date = Stamp(Jst());
                    any = true;
                }
            }
            return Text(any ? "1" : "0");
        }

        // Denies a request either way, or ends a friendship.
        Reply FriendRelationDeny(Dictionary<string, string> f)
        {
            long me = GetId(f, "fromId");
            foreach (long id in GetIdList(f))
            {
                links.Remove(FindLink(me, id));
            }
            return Text("1");
        }

        Reply FriendRelationCheer(Dictionary<string, string> f)
        {
            long me = GetId(f, "fromId");
            foreach (long id in GetIdList(f))
            {
                cheers.Add(CheerKey(me, id, Jst().Date));
            }
            return Text("1");
        }
    }
}
