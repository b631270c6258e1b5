// Stands in for the water company's server: its in-memory data (seeded accounts, users, sent codes,
// bindings, applications, videos) and the plain-text answer to each postID the app sends.
using System.Globalization;
using System.Text.Json;

namespace WaterServer
{
    public record Bill(string Month, int Tons, decimal Amount, bool Paid);
    public record Reading(string Month, int Value);
    public record Account(string CID, string Name, string Phone, string IDCard, string Address, decimal Balance, List<Bill> Bills, List<Reading> Readings);
    public record Filing(int No, string PostID, string User, string CID, DateTime Time, Dictionary<string, string> Fields, List<byte[]> Pictures);
    public record Video(string User, string Name, string IDCard, byte[] Data);
    public class User { public string ID, Password; }

    public class Store
    {
        public Dictionary<string, Account> Accounts { get; }
        public Dictionary<string, User> Users { get; } = new();             // phone number → user
        public Dictionary<string, string> Codes { get; } = new();           // phone number → last code sent
        public HashSet<string> Verified { get; } = new();                  // phone numbers whose code was checked
        public Dictionary<string, List<string>> Bindings { get; } = new();  // user ID → bound account numbers
        public List<Filing> Applications { get; } = new();
        public List<Video> Videos { get; } = new();

        static readonly Dictionary<string, string> Kinds = new()
        {
            ["NewAcc"] = "立户报装", ["ChangeName"] = "更名", ["AccChange"] = "过户", ["AccDelete"] = "销户", ["AccStop"] = "报停",
            ["ChangeBore"] = "水表扩缩径", ["Ladder"] = "阶梯水量核增", ["Allowance"] = "低保减免", ["MeterMove"] = "水表移位"
        };
        static readonly Dictionary<string, string> Labels = new()
        {
            ["Name"] = "姓名", ["CompanyName"] = "单位名称", ["PhoneNumber"] = "手机号码", ["Address"] = "用水地址", ["CID"] = "用水编号",
            ["TaxNum"] = "纳税人识别号", ["OldName"] = "原姓名", ["NewName"] = "新姓名", ["CompanyOldName"] = "原单位名称",
            ["CompanyNewName"] = "新单位名称", ["IDCard"] = "身份证号"
        };
        // What each page sends for its personal form (key) and company form (key + "+"): required
        // fields, required pictures (PicDataN) and pictures of which at least one is needed.
        static readonly Dictionary<string, (string Fields, string Pics, string AnyPic)> Rules = new()
        {
            ["NewAcc"] = ("Name PhoneNumber Address", "12", ""),
            ["NewAcc+"] = ("Name CompanyName PhoneNumber Address", "1", ""),
            ["ChangeName"] = ("OldName NewName PhoneNumber Address CID", "12", "3456"),
            ["ChangeName+"] = ("Name CompanyOldName CompanyNewName PhoneNumber Address CID TaxNum", "123", "4567"),
            ["AccChange"] = ("Name PhoneNumber Address CID", "1234", "5678"),
            ["AccChange+"] = ("Name CompanyName PhoneNumber Address CID TaxNum", "123", ""),
            ["Stop"] = ("Name PhoneNumber Address CID", "12", ""),
            ["Stop+"] = ("Name CompanyName PhoneNumber Address CID TaxNum", "1", ""),
            ["Ladder"] = ("Name PhoneNumber Address CID", "1", ""),
            ["Allowance"] = ("Name PhoneNumber CID", "1234", "")
        };

        public Store(string accountsFile)
        {
            var options = new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip };
            Accounts = JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(accountsFile), options).ToDictionary(a => a.CID);
        }

        public string Handle(string body)
        {
            try
            {
                using var doc = JsonDocument.Parse(body);
                return doc.RootElement.ValueKind == JsonValueKind.Object ? Answer(doc.RootElement) : "请求格式错误";
            }
            catch (JsonException)
            {
                return "请求格式错误";
            }
        }

        string Answer(JsonElement json)
        {
            string F(string name) => json.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString().Trim() : "";
            string post = F("postID"), phone = F("phoneNum"), pass = F("passWord"), id = F("ID");
            var acc = Accounts.GetValueOrDefault(post is "GetBillHistory" or "GetReadingHistory" or "GetPayDetail" ? id : phone);
            switch (post)
            {
                case "Register":
                case "getVcode":
                    if (phone.Length != 11 || !phone.All(char.IsAsciiDigit))
                        return "手机号格式不正确";
                    if (post == "Register" && Users.ContainsKey(phone))
                        return "该手机号已注册";
                    if (post == "getVcode" && !Users.ContainsKey(phone))
                        return "该手机号未注册";
                    Codes[phone] = Random.Shared.Next(100000, 1000000).ToString();
                    // The text message the phone would get.
                    Console.WriteLine("短信 " + phone + ": 验证码 " + Codes[phone]);
                    return "发送成功";
                case "CheckVcode":
                    if (!Codes.TryGetValue(phone, out var code) || code != F("Vcode"))
                        return "验证码错误";
                    Verified.Add(phone);
                    return "验证码正确";
                case "CreatePassWord":
                    if (Users.ContainsKey(phone))
                        return "该手机号已注册";
                    if (pass == "" || !Verified.Remove(phone) || !Codes.Remove(phone))
                        return pass == "" ? "密码不能为空" : "请先核对验证码";
                    var user = new User { ID = (1001 + Users.Count).ToString(), Password = pass };
                    Users[phone] = user;
                    Bindings[user.ID] = new List<string>();
                    return "注册成功！";
                case "SetPassWord":
                    if (!Users.TryGetValue(phone, out user))
                        return "该手机号未注册";
                    if (pass == "" || !Verified.Remove(phone) || !Codes.Remove(phone))
                        return pass == "" ? "密码不能为空" : "请先核对验证码";
                    user.Password = pass;
                    return "修改成功！";
                case "Login":
                    if (!Users.TryGetValue(phone, out user))
                        return "该手机号未注册";
                    return user.Password == pass ? user.ID : "密码错误";
                case "GetAccCID":
                    return string.Concat(Bindings.GetValueOrDefault(id, new List<string>()).Select(c => c + ","));
                case "BindAccCID":
                    if (acc == null)
                        return "户号" + phone + "不存在";
                    if (!Bindings.TryGetValue(id, out var bound))
                        return "用户不存在，请重新登录";
                    if (bound.Contains(phone))
                        return "该户号已绑定";
                    bound.Add(phone);
                    return "绑定成功，户名:" + acc.Name + "，编号:" + acc.CID;
                case "DisbindAccCID":
                    return Bindings.TryGetValue(id, out bound) && bound.Remove(phone) ? "已解绑" : "该户号未绑定";
                case "GetAccCIDDetail":
                    return acc == null ? "" : $"户号：{acc.CID};户名：{acc.Name};联系电话：{acc.Phone};用水地址：{acc.Address};账户余额：{Money(acc.Balance)}元;;";
                case "GetArreage":
                    return acc == null ? "" : string.Concat(acc.Bills.Where(b => !b.Paid).Select(b => $"{b.Month} 欠费{Money(b.Amount)}元,"));
                case "GetBillHistory":
                    return acc == null ? "" : string.Concat(acc.Bills.Where(b => InRange(b.Month, phone, pass))
                        .Select(b => $"{b.Month} 用水{b.Tons}吨 水费{Money(b.Amount)}元 {(b.Paid ? "已缴" : "未缴")},"));
                case "GetReadingHistory":
                    return acc == null ? "" : string.Concat(acc.Readings.Where(r => InRange(r.Month, phone, pass)).Select(r => $"{r.Month} 表读数{r.Value},"));
                case "GetPayDetail":
                    return acc == null ? $"户号不存在,{id}," : $"{acc.Name},{acc.CID},{Money(acc.Balance)}";
                case "GetAccCIDVerify":
                    var given = phone.Split(';').Select(s => s.Trim()).ToArray();
                    if (given.Length != 5)
                        return "资料格式错误";
                    if ((acc = Accounts.GetValueOrDefault(given[4])) == null)
                        return "户号" + given[4] + "不存在";
                    var wrong = new[] { ("姓名", acc.Name), ("手机号码", acc.Phone), ("用水地址", acc.Address), ("身份证号", acc.IDCard) }
                        .Where((f, i) => f.Item2 != given[i]).Select(f => f.Item1).ToList();
                    return wrong.Count == 0 ? "户主认证成功，您是户号" + acc.CID + "的户主" : "户主认证失败：" + string.Join("、", wrong) + "与户主登记信息不符";
                case "UploadVideo":
                    if (!Bindings.ContainsKey(id))
                        return "用户不存在，请重新登录";
                    var video = Decode(F("PicData1"));
                    if (F("Name") == "" || F("IDCard") == "" || video == null || video.Length == 0)
                        return "实名认证资料不全或视频无法读取";
                    Videos.Add(new Video(id, F("Name"), F("IDCard"), video));
                    return $"已收到{F("Name")}的实名认证视频（{video.Length}字节），请等待审核";
                case "GetBusinessHistory":
                    return string.Concat(Applications.Where(a => phone != "" ? a.CID == phone : a.User == id)
                        .Select(a => $"编号{a.No} {Kinds[a.PostID]} {a.Time.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)} 待审核,"));
            }
            if (!Kinds.TryGetValue(post, out var kind))
                return "未知请求：" + post;
            bool company = F("ifCompany") == "true";
            if (!Rules.TryGetValue((post is "AccDelete" or "AccStop" or "ChangeBore" or "MeterMove" ? "Stop" : post) + (company ? "+" : ""), out var rule))
                return kind + "业务不受理单位申请";
            if (!Bindings.ContainsKey(id))
                return "用户不存在，请重新登录";
            var pictures = new Dictionary<int, byte[]>();
            for (int n = 1; n <= 8; n++)
            {
                if (F("PicData" + n) == "")
                    continue;
                if ((pictures[n] = Decode(F("PicData" + n))) == null)
                    return $"第{n}张照片无法识别，请重新拍摄";
            }
            var missing = rule.Fields.Split(' ').Where(f => F(f) == "").Select(f => Labels[f])
                .Concat(rule.Pics.Where(c => !pictures.ContainsKey(c - '0')).Select(c => $"第{c}张照片")).ToList();
            if (rule.AnyPic != "" && !rule.AnyPic.Any(c => pictures.ContainsKey(c - '0')))
                missing.Add($"第{rule.AnyPic[0]}至{rule.AnyPic[^1]}张照片中的至少一张");
            if (missing.Count > 0)
                return "资料不全，请补充：" + string.Join("、", missing);
            if (rule.Fields.Contains("CID") && !Accounts.ContainsKey(F("CID")))
                return "用水编号" + F("CID") + "不存在";
            var fields = json.EnumerateObject().Where(p => !p.Name.StartsWith("PicData")).DistinctBy(p => p.Name).ToDictionary(p => p.Name, p => F(p.Name));
            Applications.Add(new Filing(Applications.Count + 1, post, id, F("CID"), DateTime.Now, fields, pictures.Values.ToList()));
            return $"{kind}申请已提交，申请编号：{Applications.Count}，请等待审核";
        }

        static bool InRange(string month, string start, string end) => string.CompareOrdinal(month, start) >= 0 && string.CompareOrdinal(month, end) <= 0;

        static string Money(decimal amount) => amount.ToString("0.00", CultureInfo.InvariantCulture);

        static byte[] Decode(string base64)
        {
            try { return Convert.FromBase64String(base64); }
            catch (FormatException) { return null; }
        }
    }
}
