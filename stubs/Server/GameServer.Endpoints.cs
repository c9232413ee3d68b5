// Stand-in for the larva3d PHP game server: the answers of every larva3d/<name>.php, in the formats
// the game's scripts parse (Conduit, Lobby_manager, My_Skill_Manager, Note_Manager, Title, Band_Manager,
// Message_Data, Challenge_Result_Obj, Invite_data, Rank_Timer). "5#" is failure.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LarvaServer
{
    public partial class GameServer
    {
        const int SausageFull = 5;                  // the lobby shows sausages as n/5
        static readonly TimeSpan SausageInterval = TimeSpan.FromMinutes(10);
        static readonly TimeSpan MailLife = TimeSpan.FromDays(7);
        const int WorldRankingRows = 50;
        const int SongCount = 11;                       // MyConst.Constants.Music, Hardmode_Have_List
        const int ItemCount = 6;                        // Lobby_manager.items

        class Song
        {
            public int[] Best = new int[3];         // easy, normal, hard
            public bool[] AllCombo = new bool[3];
            public bool[] AllPerfect = new bool[3];
            public int Top { get { return Best.Max(); } }
        }

        class Mail
        {
            public int Id;
            public string From;
            public int Kind;
            public DateTime Expires;
        }

        class Challenge
        {
            public int Id;
            public int Stage;
            public string Result;                   // r|key[|score]
        }

        class Member
        {
            public string Key, Name, Photo, PushId;
            public int[] Larva = new int[4];        // player index (larva*100+level) per larva, 0 = not owned
            public int[] Exp = new int[4];
            public int Selected;
            public int Gold, Sausage, Candy, Medal, GiftPoint;
            public DateTime? ChargeFrom;             // start of the running sausage interval
            public DateTime? LastAttend;
            public int AttendDay;
            public string[] Hard = Enumerable.Repeat("0", SongCount).ToArray();
            public string Items = string.Join("|", Enumerable.Repeat("0", ItemCount));
            public string[] Equipped = Enumerable.Repeat("0", 16).ToArray();
            public List<KeyValuePair<int, string>> Skills = new List<KeyValuePair<int, string>>();
            public Dictionary<int, Song> Songs = new Dictionary<int, Song>();
            public List<Challenge> Challenges = new List<Challenge>();
            public List<Mail> Mails = new List<Mail>();
            public bool ProfileShown = true;
            public string Push = "1";
            public List<KeyValuePair<DateTime, string>> SausagesSent = new List<KeyValuePair<DateTime, string>>();
            public List<KeyValuePair<DateTime, string>> Invites = new List<KeyValuePair<DateTime, string>>();
            public int TotalScore { get { return Songs.Values.Sum(s => s.Top); } }
        }

        readonly Dictionary<string, Member> members = new Dictionary<string, Member>(StringComparer.Ordinal);
        readonly Dictionary<string, List<string>> friends = new Dictionary<string, List<string>>(StringComparer.Ordinal);
        int nextId = 1;

        /// <summary>The answer of larva3d/<name>.php, or null for an unknown name. Called under the lock.</summary>
        string Answer(string name, Dictionary<string, string> f)
        {
            DateTime now = Clock();
            Member m;
            switch (name)
            {
                case "login":
                {
                    string key = Field(f, "reg_id");
                    if (key.Length == 0)
                        return "5#";
                    bool isNew = !members.TryGetValue(key, out m);
                    if (isNew)
                    {
                        m = new Member { Key = key, Gold = 1000, Sausage = SausageFull, Candy = 10 };
                        m.Larva[0] = 101;               // the yellow larva, level 1
                        members[key] = m;
                    }
                    m.Name = Field(f, "user_name");
                    m.Photo = Field(f, "photo_url").Trim();
                    m.PushId = Field(f, "registration_ids");
                    return isNew ? "1#" : "0#";
                }
                case "friend_insert":               // sent before login: kept apart from the members
                {
                    string key = Field(f, "member_id");
                    if (key.Length == 0)
                        return "5#";
                    friends[key] = Field(f, "friend_key").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries)
                        .Where(k => k != key).Distinct().ToList();
                    return "0#";
                }
                case "week_value_m":
                {
                    int daysToMonday = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
                    if (daysToMonday == 0)
                        daysToMonday = 7;
                    TimeSpan left = now.Date.AddDays(daysToMonday) - now;
                    return (int)left.TotalHours + "#" + left.Minutes;
                }
                case "gift_send":
                {
                    if (!members.TryGetValue(Field(f, "to_id"), out m))
                        return "5#";
                    int kind;
                    if (!int.TryParse(Field(f, "s_point"), NumberStyles.Integer, CultureInfo.InvariantCulture, out kind) || kind <= 0)
                        return "5#";
                    m.Mails.Add(new Mail { Id = nextId++, From = Field(f, "from_id"), Kind = kind, Expires = now + MailLife });
                    return "0#";
                }
                case "gift_list":
                {
                    if (!members.TryGetValue(Field(f, "to_id"), out m))
                        return "5#";
                    m.Mails.RemoveAll(x => x.Expires <= now);
                    if (m.Mails.Count == 0)
                        return "5#";
                    return "0#" + string.Concat(m.Mails.Select(x =>
                        x.Id + "?" + Clean(x.From) + "?" + x.Kind + "?" + (int)(x.Expires - now).TotalHours + "&"));
                }
            }

            // Every other endpoint is about the member named by member_id.
            if (!members.TryGetValue(Field(f, "member_id"), out m))
                return Known(name) ? "5#" : null;
            switch (name)
            {
                case "member_player_list":
                    return "0#" + string.Join("&", Enumerable.Range(0, 4).Select(i => m.Larva[i] == 0
                        ? "0?0?0"
                        : m.Larva[i] + "?" + m.Exp[i] + "?" + (m.Selected == i ? "1" : "0")));
                case "member_player_update":
                {
                    int index = Int(f, "player_index"), slot = index / 100 - 1;
                    if (slot < 0 || slot > 3)
                        return "5#";
                    m.Larva[slot] = index;
                    m.Exp[slot] = Int(f, "current_exp");
                    return "0#";
                }
                case "member_player_select":
                {
                    int slot = Int(f, "player_index") / 100 - 1;
                    if (slot < 0 || slot > 3 || m.Larva[slot] == 0)
                        return "5#";
                    m.Selected = slot;
                    return "0#";
                }
                case "member_expend_data":
                    Recharge(m, now);
                    if (Field(f, "mode") == "send")
                    {
                        m.Gold = Int(f, "gold", m.Gold);
                        m.Sausage = Int(f, "sausage", m.Sausage);
                        m.Candy = Int(f, "candy", m.Candy);
                        m.Medal = Int(f, "medal", m.Medal);
                        m.GiftPoint = Int(f, "gift_point", m.GiftPoint);
                        Recharge(m, now);
                        return "0#";
                    }
                    return "0#" + m.Gold + "?" + m.Sausage + "?" + m.Candy + "?" + m.Medal + "?" + m.GiftPoint;
                case "charge_list":
                    Recharge(m, now);
                    if (m.Sausage >= SausageFull)
                        return "0#";
                    return "1#" + Math.Max(1, (int)Math.Ceiling((m.ChargeFrom.Value + SausageInterval - now).TotalSeconds));
                case "daily_play_check":
                {
                    DateTime today = now.Date;
                    if (m.LastAttend == today)
                        return "0#";
                    m.AttendDay = m.LastAttend == today.AddDays(-1) ? m.AttendDay % 7 + 1 : 1;
                    m.LastAttend = today;
                    return "1#" + m.AttendDay;
                }
                case "stage_hard_list":
                    return "0#" + string.Join("|", m.Hard);
                case "stage_hard_edit":
                {
                    string[] flags = Field(f, "hard_stage").Split('|');
                    if (flags.Length != SongCount || flags.Any(x => x != "0" && x != "1"))
                        return "5#";
                    m.Hard = flags;
                    return "0#";
                }
                case "member_skill_list":
                    return "0#" + string.Join("|", m.Equipped) + "#" + string.Concat(m.Skills.Select(s => s.Key + "?" + s.Value + "&"));
                case "member_skill_add":
                {
                    string key = Field(f, "skill_key");
                    int index = Int(f, "skill_index");
                    if (key.Length == 0 || index <= 0 || m.Skills.Any(s => s.Value == key))
                        return "5#";
                    m.Skills.Add(new KeyValuePair<int, string>(index, key));
                    return "0#";
                }
                case "member_skill_delete":
                {
                    string key = Field(f, "skill_key");
                    if (m.Skills.RemoveAll(s => s.Value == key) == 0)
                        return "5#";
                    for (int i = 0; i < m.Equipped.Length; i++)
                        if (m.Equipped[i] == key)
                            m.Equipped[i] = "0";
                    return "0#";
                }
                case "member_skill_select":
                {
                    string[] keys = Field(f, "skill_list").Split('|');
                    for (int i = 0; i < m.Equipped.Length; i++)
                        m.Equipped[i] = i < keys.Length && keys[i].Length > 0 ? keys[i] : "0";
                    return "0#";
                }
                case "use_item_data":
                    if (Field(f, "mode") == "set")
                    {
                        string[] items = Field(f, "item_data").Split('|');
                        int ignored;
                        if (items.Length != ItemCount || items.Any(x => !int.TryParse(x, NumberStyles.None, CultureInfo.InvariantCulture, out ignored)))
                            return "5#";
                        m.Items = string.Join("|", items);
                        return "0#";
                    }
                    return "0#" + m.Items;
                case "play_result":
                {
                    int stage = Int(f, "stage_num", -1), dif = Int(f, "difficulty", -1);
                    if (stage < 0 || stage >= SongCount || dif < 0 || dif > 2)
                        return "5#";
                    Song song;
                    if (!m.Songs.TryGetValue(stage, out song))
                        m.Songs[stage] = song = new Song();
                    song.Best[dif] = Math.Max(song.Best[dif], Int(f, "score"));
                    song.AllCombo[dif] |= Field(f, "all_combo") == "1";
                    song.AllPerfect[dif] |= Field(f, "all_perfect") == "1";
                    return "0#";
                }
                case "play_my_ranking":
                {
                    int stage = Int(f, "stage_num", -1);
                    Song song;
                    if (!m.Songs.TryGetValue(stage, out song))
                        return "5#";
                    int rank = 1 + members.Values.Count(o => StageBest(o, stage) > song.Top);
                    string answer = "0#" + rank + "?" + song.Top;
                    for (int d = 0; d < 3; d++)
                        answer += "?" + (song.AllCombo[d] ? "1" : "0") + "?" + (song.AllPerfect[d] ? "1" : "0");
                    return answer;
                }
                case "play_ranking":
                {
                    int which = Int(f, "stage_num");
                    IEnumerable<Member> rows;
                    if (which == -1)
                    {
                        List<string> mine;
                        friends.TryGetValue(m.Key, out mine);
                        rows = members.Values.Where(o => o == m || (mine != null && mine.Contains(o.Key)));
                    }
                    else if (which == -2)
                        rows = members.Values;
                    else
                        return "5#";
                    rows = rows.OrderByDescending(o => o.TotalScore).ThenBy(o => o.Key, StringComparer.Ordinal);
                    if (which == -2)
                        rows = rows.Take(WorldRankingRows);
                    return "0#" + string.Concat(rows.Select(o => o.Key + "?" + o.TotalScore + "&"));
                }
                case "play_challenge_ranking":
                {
                    int stage = Int(f, "stage_num", -1);
                    int mine = StageBest(m, stage);
                    if (mine < 0)
                        return "5#";
                    List<Member> above = members.Values.Where(o => StageBest(o, stage) > mine).ToList();
                    if (above.Count == 0)
                        return "0#1#1#" + mine;         // first: the challenge is to beat my own best
                    Member target = above.OrderBy(o => StageBest(o, stage)).ThenBy(o => o.Key, StringComparer.Ordinal).First();
                    int targetScore = StageBest(target, stage);
                    int targetRank = 1 + above.Count(o => StageBest(o, stage) > targetScore);
                    string head = "0#" + (above.Count + 1) + "#" + targetRank + "#" + targetScore + "#";
                    return target.ProfileShown
                        ? head + "0#" + Clean(target.Name) + "?" + Picture(target) + "?" + target.Key
                        : head + "1#" + target.Key;
                }
                case "challenge_result":            // the game sends one to each member's own list
                {
                    string result = Field(f, "challenge_result");
                    int stage = Int(f, "challenge_stage", -1);
                    if (stage < 0 || stage >= SongCount || result.Split('|').Length < 2 || result.IndexOfAny(new[] { '#', '?', '&' }) >= 0)
                        return "5#";
                    m.Challenges.Add(new Challenge { Id = nextId++, Stage = stage, Result = result });
                    return "0#";
                }
                case "challenge_list":
                    if (m.Challenges.Count == 0)
                        return "5#";
                    return "0#" + string.Concat(m.Challenges.Select(c => c.Stage + "?" + c.Result + "?" + c.Id + "&"));
                case "challenge_confirm":
                    return m.Challenges.RemoveAll(c => c.Id.ToString(CultureInfo.InvariantCulture) == Field(f, "challenge_key")) > 0 ? "0#" : "5#";
                case "member_info":
                    return m.ProfileShown ? "0#" + Clean(m.Name) + "?" + Picture(m) : "1#";
                case "member_option_edit":
                {
                    string[] option = Field(f, "user_option").Split('|');
                    if (option.Length != 2)
                        return "5#";
                    m.ProfileShown = option[0] != "0";
                    m.Push = option[1];
                    return "0#";
                }
                case "sausage_gift_list":
                    m.SausagesSent.RemoveAll(s => s.Key != now.Date);
                    if (Field(f, "mode") == "send")
                    {
                        if (Field(f, "to_id").Length == 0)
                            return "5#";
                        m.SausagesSent.Add(new KeyValuePair<DateTime, string>(now.Date, Field(f, "to_id")));
                        return "0#";
                    }
                    return "0#" + string.Join("?", m.SausagesSent.Select(s => s.Value).Distinct());
                case "gift_confirm":                // Message_Data treats exactly "5" as failure
                {
                    int id = Int(f, "gift_idx", -1);
                    return m.Mails.RemoveAll(x => x.Id == id && x.Expires > now) > 0 ? "0#" : "5";
                }
                case "invite_list":
                    if (Field(f, "mode") == "invite")
                    {
                        if (Field(f, "to_id").Length == 0)
                            return "5#";
                        m.Invites.Add(new KeyValuePair<DateTime, string>(now.Date, Field(f, "to_id")));
                        return "0#";
                    }
                    return "0#" + m.Invites.Count(i => i.Key == now.Date) + "#" + m.Invites.Count + "#"
                        + string.Join("?", m.Invites.Select(i => i.Value).Distinct());
                case "market_buy_order":
                    if (Field(f, "buy_id").Length == 0)
                        return "5#";
                    return "0#" + "order" + (nextId++).ToString("D8", CultureInfo.InvariantCulture);
                case "member_data_delete":
                    members.Remove(m.Key);
                    friends.Remove(m.Key);
                    return "0#";
            }
            return null;
        }

        static bool Known(string name)
        {
            switch (name)
            {
                case "member_player_list": case "member_player_update": case "member_player_select":
                case "member_expend_data": case "charge_list": case "daily_play_check":
                case "stage_hard_list": case "stage_hard_edit": case "member_skill_list":
                case "member_skill_add": case "member_skill_delete": case "member_skill_select":
                case "use_item_data": case "play_result": case "play_my_ranking": case "play_ranking":
                case "play_challenge_ranking": case "challenge_result": case "challenge_list":
                case "challenge_confirm": case "member_info": case "member_option_edit":
                case "sausage_gift_list": case "gift_confirm": case "invite_list":
                case "market_buy_order": case "member_data_delete":
                    return true;
            }
            return false;
        }

        /// <summary>Under 5 sausages one comes back each interval; the interval starts when the count drops.</summary>
        static void Recharge(Member m, DateTime now)
        {
            if (m.Sausage >= SausageFull)
            {
                m.ChargeFrom = null;
                return;
            }
            if (m.ChargeFrom == null)
            {
                m.ChargeFrom = now;
                return;
            }
            int due = (int)((now - m.ChargeFrom.Value).Ticks / SausageInterval.Ticks);
            if (due <= 0)
                return;
            m.Sausage = Math.Min(SausageFull, m.Sausage + due);
            m.ChargeFrom = m.Sausage >= SausageFull ? (DateTime?)null : m.ChargeFrom.Value + TimeSpan.FromTicks(SausageInterval.Ticks * due);
        }

        /// <summary>The member's best on a song over the three difficulties, -1 when never played.</summary>
        static int StageBest(Member m, int stage)
        {
            Song song;
            return m.Songs.TryGetValue(stage, out song) ? song.Top : -1;
        }

        /// <summary>A member's picture: the one given at login when it is on this machine, else a blank one here.</summary>
        string Picture(Member m)
        {
            Uri uri;
            if (Uri.TryCreate(m.Photo, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https")
                && (uri.IsLoopback || m.Photo.StartsWith(baseUrl, StringComparison.Ordinal)))
                return Clean(m.Photo);
            return baseUrl + "larva3d/images/profile.png";
        }

        /// <summary>Free text without the characters the answers are split on.</summary>
        static string Clean(string s)
        {
            return string.Concat((s ?? string.Empty).Where(c => c != '#' && c != '?' && c != '&'));
        }

        static string Field(Dictionary<string, string> f, string name)
        {
            string v;
            return f.TryGetValue(name, out v) && v != null ? v : string.Empty;
        }

        static int Int(Dictionary<string, string> f, string name, int fallback = 0)
        {
            int v;
            return int.TryParse(Field(f, name).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : fallback;
        }
    }
}
