// Stand-in for the game's server: accounts and login days, the active device, transfers and backups (kept in memory).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        class Account
        {
            public int Password;
            public DateTime LastDay;
            public int Continuous;
            public int Total;
        }

        class Transfer
        {
            public string Password;
            public int Ver;
            public string PrefData;
            public string DbDate;
            public string State;
        }

        class Backup
        {
            public int NextId = 1;
            public List<int> Ids = new List<int>();
            public int Current;
            public int DbLength;
            public int VerCode;
        }

        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, string> activeDevices = new Dictionary<string, string>();
        readonly HashSet<string> replacedDevices = new HashSet<string>();
        readonly Dictionary<string, Transfer> transfers = new Dictionary<string, Transfer>();
        readonly Dictionary<string, Backup> backups = new Dictionary<string, Backup>();
        readonly Random random = new Random();
        long lastUserId = 100000;

        Reply Configuration(Dictionary<string, string> f)
        {
            string userId = Get(f, "userId");
            if (userId.Length == 0)
            {
                lastUserId++;
                userId = lastUserId.ToString();
            }
            Account account;
            if (!accounts.TryGetValue(userId, out account))
            {
                account = new Account { Password = random.Next(1000, 10000) };
                accounts[userId] = account;
            }
            DateTime today = Jst().Date;
            if (account.LastDay != today)
            {
                account.Continuous = account.LastDay == today.AddDays(-1) ? account.Continuous + 1 : 1;
                account.Total++;
                account.LastDay = today;
            }
            JsonObject reply = data["configuration"].DeepClone().AsObject();
            reply["userId"] = long.Parse(userId);
            reply["password"] = account.Password;
            JsonArray continuous = data["loginPresents"]["continuous"].AsArray();
            JsonArray total = data["loginPresents"]["total"].AsArray();
            JsonNode c = continuous[(account.Continuous - 1) % continuous.Count];
            JsonNode t = total[(account.Total - 1) % total.Count];
            reply["login"] = new JsonObject
            {
                ["continuousLoginDay"] = account.Continuous,
                ["continuousLoginPresentType"] = c[0].DeepClone(),
                ["continuousLoginPresentAmount"] = c[1].DeepClone(),
                ["totalLoginDay"] = account.Total,
                ["totalLoginPresentType"] = t[0].DeepClone(),
                ["totalLoginPresentAmount"] = t[1].DeepClone(),
                ["newDayStart"] = new DateTimeOffset(today.AddDays(1).AddHours(-9), TimeSpan.Zero).ToUnixTimeMilliseconds(),
                ["nowTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            };
            return Json(reply);
        }

        // The first device a user checks in with becomes the active one; another device gets "0" (offer takeover),
        // a device another one took over from gets "2" (blocked).
        Reply CheckActive(Dictionary<string, string> f)
        {
            string userId = Get(f, "userId");
            string deviceId = Get(f, "deviceId");
            string active;
            if (!activeDevices.TryGetValue(userId, out active))
            {
                activeDevices[userId] = deviceId;
                return Text("1");
            }
            if (replacedDevices.Contains(userId + "/" + deviceId))
            {
                return Text("2");
            }
            return Text(active == deviceId ? "1" : "0");
        }

        Reply ChangeActive(Dictionary<string, string> f)
        {
            string active;
            if (activeDevices.TryGetValue(Get(f, "userId"), out active) && active != Get(f, "deviceId"))
            {
                replacedDevices.Add(Get(f, "userId") + "/" + active);
            }
            activeDevices[Get(f, "userId")] = Get(f, "deviceId");
            return Text("1");
        }

        Reply TransferRegister(Dictionary<string, string> f)
        {
            transfers[Get(f, "userId")] = new Transfer
            {
                Password = Get(f, "password"),
                Ver = GetInt(f, "ver"),
                PrefData = Get(f, "prefData"),
                DbDate = Get(f, "dbDate"),
                State = "1",
            };
            return Text("1");
        }

        // Returns the transfer when the id and password match, else the code to answer ("-1" no record, "-2" wrong password).
        Transfer FindTransfer(Dictionary<string, string> f, out string code)
        {
            Transfer transfer;
            code = null;
            if (!transfers.TryGetValue(Get(f, "userId"), out transfer))
            {
                code = "-1";
            }
            else if (transfer.Password != Get(f, "password"))
            {
                code = "-2";
            }
            return code == null ? transfer : null;
        }

        Reply TransferRecieve(Dictionary<string, string> f)
        {
            string code;
            Transfer transfer = FindTransfer(f, out code);
            if (transfer == null)
            {
                return Text(code);
            }
            if (transfer.State != "1")
            {
                return Text(transfer.State);
            }
            if (GetInt(f, "ver") < transfer.Ver)
            {
                return Text("5");
            }
            return Json(new JsonObject { ["prefData"] = transfer.PrefData, ["dbDate"] = transfer.DbDate });
        }

        Reply TransferConfirm(Dictionary<string, string> f)
        {
            string code;
            Transfer transfer = FindTransfer(f, out code);
            if (transfer == null)
            {
                return Text(code);
            }
            if (transfer.State != "1")
            {
                return Text(transfer.State);
            }
            transfer.State = "2";
            return Text("1");
        }

        Reply TransferCancel(Dictionary<string, string> f)
        {
            string code;
            Transfer transfer = FindTransfer(f, out code);
            if (transfer == null)
            {
                return Text(code);
            }
            if (transfer.State == "2")
            {
                return Text("2");
            }
            transfer.State = "3";
            return Text("1");
        }

        Reply TransferState(Dictionary<string, string> f)
        {
            string code;
            Transfer transfer = FindTransfer(f, out code);
            return Text(transfer == null ? code : transfer.State);
        }

        Backup BackupOf(Dictionary<string, string> f)
        {
            Backup backup;
            if (!backups.TryGetValue(Get(f, "key"), out backup))
            {
                backup = new Backup();
                backups[Get(f, "key")] = backup;
            }
            return backup;
        }

        Reply BackupLoad(Dictionary<string, string> f)
        {
            Backup backup = BackupOf(f);
            if (backup.Current == 0)
            {
                return Text("-1");
            }
            return Json(new JsonObject { ["savedId"] = backup.Current.ToString(), ["dbLength"] = backup.DbLength, ["verCode"] = backup.VerCode });
        }

        Reply BackupSave(Dictionary<string, string> f)
        {
            Backup backup = BackupOf(f);
            int id = backup.NextId++;
            backup.Ids.Add(id);
            return Text(id.ToString());
        }

        // Records the finished save as current and answers the other saved ids, which the game then deletes.
        Reply BackupSaveSuccess(Dictionary<string, string> f)
        {
            Backup backup = BackupOf(f);
            int index = GetInt(f, "index");
            if (!backup.Ids.Contains(index))
            {
                return Text("-1");
            }
            backup.Current = index;
            backup.DbLength = GetInt(f, "dbLength");
            backup.VerCode = GetInt(f, "verCoder");
            JsonArray old = new JsonArray();
            foreach (int id in backup.Ids)
            {
                if (id != index)
                {
                    old.Add(id);
                }
            }
            return Json(old);
        }

        Reply BackupDelete(Dictionary<string, string> f)
        {
            Backup backup = BackupOf(f);
            int index = GetInt(f, "index");
            if (index != backup.Current)
            {
                backup.Ids.Remove(index);
            }
            return Text("1");
        }
    }
}
