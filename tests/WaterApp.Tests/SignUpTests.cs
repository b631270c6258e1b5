/*
 * Drives the real app through TestPhone.Do commands on the sign-up and password-recovery forms,
 * then checks both the returned screen text and the server's Store. xUnit builds a new instance
 * per test, so each test gets its own server and properties file, and Dispose shuts them down. The
 * verification code is never typed from memory: it is read from Store.Codes, which holds a code
 * only after a request for that phone.
 */
using Xunit;

namespace WaterApp.Tests
{
    public class SignUpTests : IDisposable
    {
        const string Phone = "13800000002";
        /// <summary>
        /// The TestPhone constructor starts the server and the app before any test step runs.
        /// </summary>
        readonly TestPhone t = new TestPhone();

        public void Dispose() => t.Dispose();

        /// <summary>
        /// The code lookup sits in a second Do call on purpose, because arguments are evaluated
        /// before Do runs. Inside the first call, Store.Codes[Phone] would be read before the code
        /// was requested and would throw.
        /// </summary>
        string SignUp(string code = null, string password = "abc123", string repeat = "abc123")
        {
            t.Do("tap btnClose", "tap btnRegister", "type PhoneNumber " + Phone, "tap 获取验证码");
            return t.Do("type Vcode " + (code ?? t.Store.Codes[Phone]), "type passwordEntry " + password,
                "type passwordDoubleCheck " + repeat, "tap btnRegister");
        }

        [Fact]
        public void SignUpWithTheCodeSentRegistersAndReturnsToLogin()
        {
            // A password containing a double quote checks that it reaches Store.Users exactly as
            // typed.
            var screen = SignUp(password: "abc\"123", repeat: "abc\"123");

            Assert.Contains("您已注册成功！", screen);
            Assert.Contains("(btnLogin)", t.Do("back"));
            Assert.Equal("abc\"123", t.Store.Users[Phone].Password);
        }

        [Fact]
        public void SignUpRefusesWrongCodeDifferentPasswordsMissingCodeAndKnownPhone()
        {
            // Typing 000000 instead of the stored code must be refused.
            Assert.Contains("验证码错误！", SignUp(code: "000000"));
            // Back returns to the form, the right code is typed, and only the repeat changes (to
            // abc124), so the passwords differ.
            Assert.Contains("两次输入的密码不同！", t.Do("back", "type Vcode " + t.Store.Codes[Phone], "type passwordDoubleCheck abc124", "tap btnRegister"));

            // Two backs leave the form; reopening it and registering without requesting a code
            // gives the missing-code message.
            Assert.Contains("请获取验证码！", t.Do("back", "back", "tap btnRegister", "tap btnRegister"));

            // Phone now exists on the server, so signing up with it again must fail even though an
            // arbitrary code is typed.
            t.Register(Phone);
            Assert.Contains("手机号不正确！", t.Do("back", "back", "tap btnRegister", "type PhoneNumber " + Phone, "tap 获取验证码", "type Vcode 123456", "tap btnRegister"));
        }

        [Fact]
        public void PasswordRecoverySetsTheNewPassword()
        {
            t.Register(Phone);
            t.Do("tap btnClose", "tap btnForgetPassword", "type PhoneNumber " + Phone, "tap 获取验证码");

            var screen = t.Do("type Vcode " + t.Store.Codes[Phone], "type passwordEntry new\"123", "type passwordDoubleCheck new\"123", "tap btnResetPassword");

            Assert.Contains("您已修改成功！", screen);
            Assert.Equal("new\"123", t.Store.Users[Phone].Password);
        }

        [Fact]
        public void ACodeServesOnlyThePhoneItWasSentTo()
        {
            // Other receives a code first and Phone second, so each phone has its own entry in
            // Store.Codes.
            const string Other = "13800000003";
            t.Do("tap btnClose", "tap btnRegister", "type PhoneNumber " + Other, "tap 获取验证码", "type PhoneNumber " + Phone, "tap 获取验证码");
            // Phone's code is typed, then the number is switched back to Other; the code must not
            // be accepted for Other.
            var screen = t.Do("type Vcode " + t.Store.Codes[Phone], "type PhoneNumber " + Other, "type passwordEntry abc123", "type passwordDoubleCheck abc123", "tap btnRegister");
            Assert.Contains("验证码错误！", screen);
            // No user is created when the code check fails.
            Assert.Empty(t.Store.Users);

            t.Register(Phone);
            t.Register(Other);
            // The same cross-phone swap is repeated on the recovery form after both phones are
            // registered.
            t.Do("back", "back", "tap btnForgetPassword", "type PhoneNumber " + Other, "tap 获取验证码", "type PhoneNumber " + Phone, "tap 获取验证码");
            screen = t.Do("type Vcode " + t.Store.Codes[Phone], "type PhoneNumber " + Other, "type passwordEntry new123", "type passwordDoubleCheck new123", "tap btnResetPassword");
            Assert.Contains("验证码错误！", screen);
            // Other keeps the default abc123 from Register because the reset was refused.
            Assert.Equal("abc123", t.Store.Users[Other].Password);
        }

        [Fact]
        public void PasswordRecoveryRefusesAnUnregisteredPhone()
        {
            t.Do("tap btnClose", "tap btnForgetPassword", "type PhoneNumber " + Phone, "tap 获取验证码");

            // Phone was never registered, so recovery is refused.
            Assert.Contains("手机号不正确！", t.Do("type Vcode 123456", "tap btnResetPassword"));
        }
    }
}
