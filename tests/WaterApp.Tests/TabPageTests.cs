/*
 * Tests the account tabs: log in, open account management from the menu, bind accounts by
 * answering the prompt, then pick an account in pickerCID and run queries. Assertions read list
 * items from the screen text and check Store.Bindings, which is keyed by the static TabPage.ID.
 * Account data such as names, balances, readings and bills comes from the in-process server's
 * Store. Application records are added directly to Store.Applications. Each query first needs an
 * account picked in pickerCID.
 */
using Xunit;

namespace WaterApp.Tests
{
    public class TabPageTests : IDisposable
    {
        /// <summary>
        /// Recreated for each test, so bindings and applications never carry over between tests.
        /// </summary>
        readonly TestPhone t = new TestPhone();

        public void Dispose() => t.Dispose();

        /// <summary>Logs in, opens the account tabs from the menu and binds the accounts through the prompt.</summary>
        string Open(params string[] accounts)
        {
            // LogIn registers the default phone on the server before signing in through the login
            // screen.
            t.LogIn();
            var screen = t.Do("menu", "tap 户号管理");
            // Each account costs one tap on the bind button and one prompt answer. With no
            // accounts, the tab screen itself is returned.
            foreach (var account in accounts)
                screen = t.Do("tap 绑定户号", "answer " + account);
            return screen;
        }

        /// <summary>Opens a history tab of account 100001 and queries the months from start to end.</summary>
        string History(string tab, string dates, string start, string end) =>
            t.Do("tap 户号管理", "pick pickerCID 100001", "tap " + tab, $"date dp{dates}HistoryStart {start}", $"date dp{dates}HistoryEnd {end}", "tap 查询");

        [Fact]
        public void BindingTwoAccountsAndPickingOneShowsItsDetails()
        {
            // Screen renders the picker's items inside braces, in the order they were bound.
            Assert.Contains("{100001 | 100002}", Open("100001", "100002"));

            var screen = t.Do("pick pickerCID 100002");

            Assert.Contains("列表项: 户名：李娜", screen);
            Assert.Contains("列表项: 账户余额：12.00元", screen);
            // The server keeps both accounts under the logged-in user's ID, in bind order.
            Assert.Equal(new[] { "100001", "100002" }, t.Store.Bindings[TabPage.ID]);
        }

        [Fact]
        public void ArrearsListsTheUnpaidBills()
        {
            Open("100001");

            var screen = t.Do("pick pickerCID 100001", "tap 欠费查询", "tap 查询");

            // Only the 2025-06 bill is listed as owed.
            Assert.Contains("列表项: 2025-06 欠费43.40元", screen);
            // 2025-05 is not listed as owed, since only unpaid bills appear.
            Assert.DoesNotContain("2025-05 欠费", screen);
        }

        [Fact]
        public void ReadingHistoryListsTheReadingsOfTheMonths()
        {
            Open("100001");

            // History fills the date pickers named dpReadingHistoryStart and dpReadingHistoryEnd.
            // The range 2025-02-01 to 2025-03-31 covers February and March, so April must be left
            // out.
            var screen = History("历史抄表", "Reading", "2025-02-01", "2025-03-31");

            Assert.Contains("列表项: 2025-02 表读数1212", screen);
            Assert.Contains("列表项: 2025-03 表读数1223", screen);
            Assert.DoesNotContain("2025-04", screen);
        }

        [Fact]
        public void BillHistoryListsTheBillsOfTheMonths()
        {
            Open("100001");

            // The range May 1 to June 30 yields one bill for each month.
            var screen = History("历史账单", "Bill", "2025-05-01", "2025-06-30");

            Assert.Contains("列表项: 2025-05 用水13吨 水费40.30元 已缴", screen);
            Assert.Contains("列表项: 2025-06 用水14吨 水费43.40元 未缴", screen);
            Assert.DoesNotContain("2025-04", screen);
        }

        [Fact]
        public void BusinessHistoryListsTheApplicationsFiledForTheAccount()
        {
            Open("100001", "100002");
            // Filing takes an ID, a type, the user ID, an account and a date; one filing is added
            // per bound account.
            t.Store.Applications.Add(new WaterServer.Filing(1, "Ladder", TabPage.ID, "100001", DateTime.Now, new(), new()));
            t.Store.Applications.Add(new WaterServer.Filing(2, "AccStop", TabPage.ID, "100002", DateTime.Now, new(), new()));

            var screen = t.Do("pick pickerCID 100001", "tap 业务记录", "tap 查询");

            Assert.Contains("列表项: 编号1 阶梯水量核增", screen);
            // Filing 2 belongs to 100002, so querying 100001 must not show it.
            Assert.DoesNotContain("编号2", screen);
        }

        [Fact]
        public void UnknownAccountFailsToBind()
        {
            // 999999 is not a known account, so binding fails.
            Assert.Contains("绑定失败", Open("999999"));
            // Once the alert is dismissed, the picker is still empty.
            Assert.Contains("{}", t.Do("answer 确定"));
        }

        [Fact]
        public void QueriesAskForAnAccountFirst()
        {
            Open("100001");

            foreach (var tab in new[] { "欠费查询", "历史抄表", "历史账单", "业务记录" })
            {
                // No account was picked, so each tab refuses the query; back returns before the
                // next tab is tried.
                Assert.Contains("请选择户号", t.Do("tap " + tab, "tap 查询"));
                t.Do("back");
            }
        }

        [Fact]
        public void HistoriesRefuseAStartAfterTheEnd()
        {
            Open("100001");

            // A start of April 1 after an end of March 31 is rejected.
            Assert.Contains("开始时间不能大于结束时间", History("历史抄表", "Reading", "2025-04-01", "2025-03-31"));
            t.Do("back");
            Assert.Contains("开始时间不能大于结束时间", History("历史账单", "Bill", "2025-04-01", "2025-03-31"));
            // Neither refused query leaves list items behind.
            Assert.DoesNotContain("列表项", t.Do("back"));
        }
    }
}
