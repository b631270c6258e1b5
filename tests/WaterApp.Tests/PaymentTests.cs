/*
 * Covers the online-payment page with two bound accounts, 100001 and 100002. It checks the chosen
 * account's name, number and balance, the amount and the payment-method boxes, and the checks made
 * before paying.
 */
using Xunit;

namespace WaterApp.Tests
{
    public class PaymentTests : IDisposable
    {
        readonly TestPhone t = new TestPhone();

        public PaymentTests() => t.Bind(t.LogIn(), "100001", "100002");

        public void Dispose() => t.Dispose();

        [Fact]
        public void PayShowsTheAccountAmountAndChosenMethod()
        {
            var screen = t.Do("menu", "tap 在线缴费", "pick pickerCID 100002");
            Assert.Contains("用户名称：李娜", screen);
            Assert.Contains("用户编号：100002", screen);
            Assert.Contains("余额：" + t.Store.Accounts["100002"].Balance.ToString("0.00"), screen);

            // A preset amount button puts its value into lbMoney.
            Assert.Contains("(lbMoney): 200￥", t.Do("tap 200", "tap btnPurchase"));
            // Ticking 支付宝 after 微信 leaves only 支付宝 ticked, so the two boxes act as a single
            // choice.
            screen = t.Do("tap cbWePay", "tap cbAliPay");
            Assert.Contains("(cbWePay): [ ]", screen);
            Assert.Contains("(cbAliPay): [x]", screen);
            Assert.Contains("支付宝支付", t.Do("tap btnPurchase"));
            Assert.Contains("微信支付", t.Do("back", "tap cbWePay", "tap btnPurchase"));
        }

        [Fact]
        public void PaymentNeedsAnAccountAWholeAmountAndAMethod()
        {
            Assert.Contains("请选择户号", t.Do("menu", "tap 在线缴费", "tap btnPurchase"));
            t.Do("back", "pick pickerCID 100001");
            // Empty, zero and fractional amounts are all refused, each alert dismissed with back
            // before the next try.
            foreach (var amount in new[] { "", "0", "12.5" })
            {
                Assert.Contains("请输入正确的金额", t.Do("type customPay " + amount, "tap btnPurchase"));
                t.Do("back");
            }
            Assert.Contains("请选择支付方式", t.Do("tap 20", "tap btnPurchase", "tap btnPurchase"));
        }
    }
}
