/*
 * Exercises the client library end to end: typed configurators reading dq-prefixed settings,
 * decryption of an encrypted setting, the trace log file, the product catalogue, and licence
 * validation over TCP against a Licence Manager server started as a separate mono process.
 * Settings-dependent tests go through TestSupport.RunWithSettings, and the helpers below speak the
 * server's raw text protocol and reproduce the settings encryption.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using SybeVia.Aspects.Configuration;
using SybeVia.Aspects.Configuration.Interfaces;
using SybeVia.Aspects.Licensing;
using SybeVia.Aspects.Licensing.Contracts.Enumerations;
using SybeVia.Aspects.Licensing.Managers;
using SybeVia.Aspects.Logging;
using Xunit;

namespace SybeVia.LicenceManager.Tests
{
    public class ClientLibraryTests
    {
        [Fact]
        public void TypedSettingsReadTheDqKeysAndRefuseOtherTypesAndMissingKeys()
        {
            var licenceConfig = GlobalConfigurator.GetConfigurator<ILicenceConfiguration>();
            Assert.Equal("localhost", licenceConfig.LicenceServerName);
            Assert.Equal(2174, licenceConfig.LicenceServerPort);
            Assert.False(GlobalConfigurator.GetConfigurator<ILoggingConfiguration>().LoggingEnabled);
            Assert.Null(licenceConfig.GetConfigValue("Absent", errorIfMissing: false));

            // xUnit's Throws matches the exact type, so these reads must throw a plain Exception,
            // not a subclass, while asking for the base interface itself throws ArgumentException.
            Assert.Throws<Exception>(() => GlobalConfigurator.GetConfigurator<IMetaverseConfiguration>().DatabaseFile);
            Assert.Throws<Exception>(() => GlobalConfigurator.GetConfigurator<IAddressingConfiguration>().LoqateAccessCode);
            Assert.Throws<ArgumentException>(() => GlobalConfigurator.GetConfigurator<IConfigurationBase>());
        }

        [Fact]
        public void AnEncryptedSettingIsDecryptedWithTheSettingsClassPassPhrase()
        {
            // The pass phrase is the GUID of the configurator's concrete type as text, so the
            // value decrypts only while that class keeps its GUID.
            var passPhrase = GlobalConfigurator.GetConfigurator<ILicenceConfiguration>().GetType().GUID.ToString();
            var settings = new Dictionary<string, string> { { "dqSecret", Encrypt("server password", passPhrase) } };

            // The lambda parks the setting under the AppDomain data key result, which
            // RunWithSettings hands back; the lookup name Secret reaches the stored key dqSecret.
            Assert.Equal("server password", TestSupport.RunWithSettings(settings, () =>
                AppDomain.CurrentDomain.SetData("result", GlobalConfigurator.GetConfigurator<ILicenceConfiguration>().GetConfigValue("Secret", true))));
        }

        [Fact]
        public void TraceLoggerWritesTheLogFileOnlyWhenLoggingIsEnabled()
        {
            // The log file is expected in the current directory, so a unique temporary folder is
            // made current for this test.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            var previousFolder = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                var logFile = Path.Combine(folder, "dqLicenceTraceLog.log");
                TestSupport.RunWithSettings(new Dictionary<string, string>(), () => TraceLogger.WriteLogEntry("not written"));
                TestSupport.RunWithSettings(new Dictionary<string, string> { { "dqLoggingEnabled", "FALSE" } }, () => TraceLogger.WriteLogEntry("not written"));
                // Neither a missing key nor FALSE enables logging; the file is not even created.
                Assert.False(File.Exists(logFile));

                TestSupport.RunWithSettings(new Dictionary<string, string> { { "dqLoggingEnabled", "True" } }, () =>
                {
                    TraceLogger.WriteLogEntry("licence checked");
                    TraceLogger.ResetLogger();
                    TraceLogger.WriteLogEntry("after reset");
                });
                // The entry appears between dash lines, and the one written after ResetLogger
                // never reaches the file.
                Assert.Equal(new[] { "----------------------------------------", "licence checked", "----------------------------------------" }, File.ReadAllLines(logFile));
            }
            finally
            {
                // The old directory is restored before the delete so the process no longer has the
                // folder as its current directory.
                Environment.CurrentDirectory = previousFolder;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ProductManagerHoldsTheSixProductsAndTheirFeatures()
        {
            var products = new ProductManager().Products.ToList();

            // Order and content are fixed by ProductManager; Toolkit's feature codes read T, E, L,
            // J in that order.
            Assert.Equal(new[] { ProductType.Match, ProductType.Toolkit, ProductType.DedupeExpress, ProductType.Address, ProductType.DedupeForExcel, ProductType.DQComponents }, products.Select(p => p.Id).ToArray());
            Assert.Equal("TELJ", new string(products.Single(p => p.Id == ProductType.Toolkit).Features.Select(f => f.Code).ToArray()));
            Assert.Equal(new[] { "DQ Pattern", "DQ Validation", "DQ Fonetix", "DQ Transformation" }, products.Single(p => p.Id == ProductType.DQComponents).Features.Select(f => f.Name));
            Assert.Equal(new[] { ProductLicenceType.None, ProductLicenceType.ToolkitLite }, products.Single(p => p.Id == ProductType.DedupeForExcel).LicenceType.ToArray());
        }

        [Fact]
        public void AClientValidatesItsProductAgainstTheRunningLicenceManager()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // Files ending in .SYS are left out, so the server starts without a licence file and
            // must create SDLF.SYS itself, as asserted at the end.
            foreach (var file in Directory.GetFiles(TestSupport.ProgramFolder).Where(f => !f.EndsWith(".SYS")))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }

            var server = Process.Start(new ProcessStartInfo("mono", "SybeVia.LicenceManager.Services.exe") { WorkingDirectory = folder, UseShellExecute = false });
            try
            {
                // The server needs time to start under mono, and connections fail until it
                // listens.
                WaitUntilListening(2174);

                // The evaluation licence allows one user: the client whose request adds it holds that
                // user, and a refused client's disconnect frees nothing.
                using (var a = new TcpClient("127.0.0.1", 2174))
                using (var b = new TcpClient("127.0.0.1", 2174))
                {
                    // A null request only reads, collecting the line the server sends on connect.
                    Assert.Equal("TDVALID999", Request(a.GetStream(), null));
                    Assert.Equal("TDLICOK", Request(a.GetStream(), "C2"));
                    Assert.Equal("TDV0", Request(a.GetStream(), "M"));
                    Assert.Equal("TDVALID999", Request(b.GetStream(), null));
                    Assert.Equal("TDTOOMANY", Request(b.GetStream(), "C2"));
                    // Validating twice gets the same answer, so neither refused attempt changes
                    // the user count.
                    Assert.Equal("TDTOOMANY", new LicenceValidator().Validate(ProductType.Toolkit).ResponseCode);
                    Assert.Equal("TDTOOMANY", new LicenceValidator().Validate(ProductType.Toolkit).ResponseCode);
                }

                // Both sockets are closed here, which frees the single user slot for this
                // validation.
                var toolkit = new LicenceValidator().Validate(ProductType.Toolkit);
                Assert.Equal("TDLICOK", toolkit.ResponseCode);
                Assert.Equal(new[] { "Tools", "Batch Engine" }, toolkit.Features.Select(f => f.Name));
                Assert.Equal("TDBADPROD", new LicenceValidator().Validate(ProductType.DedupeForExcel).ResponseCode);
                Assert.True(File.Exists(Path.Combine(folder, "SDLF.SYS")));
            }
            finally
            {
                // Kill then WaitForExit so the server has released its files before the folder is
                // deleted.
                server.Kill();
                server.WaitForExit();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Sends the request as ASCII, where one character is one byte so request.Length is the
        /// byte count, then takes a single Read of up to 256 bytes as the whole reply.
        /// </summary>
        private static string Request(NetworkStream stream, string request)
        {
            if (request != null)
            {
                stream.Write(Encoding.ASCII.GetBytes(request), 0, request.Length);
            }

            var buffer = new byte[256];
            return Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
        }

        private static void WaitUntilListening(int port)
        {
            // Polls every 100 ms; once attempt reaches 300, about 30 seconds, the filter no longer
            // catches the SocketException and it fails the test.
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                    {
                        return;
                    }
                }
                catch (SocketException) when (attempt < 300)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Mirrors UniverseCryptography's derivation: same salt text, 1000 iterations, 32 key bytes
        /// then 16 IV bytes; TransformFinalBlock pads the whole text in one call so the Base64
        /// result decrypts there.
        /// </summary>
        private static string Encrypt(string text, string passPhrase)
        {
            using (var keyBytes = new Rfc2898DeriveBytes(passPhrase, Encoding.ASCII.GetBytes("SybeVia.Aspects.Cryptography"), 1000))
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(keyBytes.GetBytes(32), keyBytes.GetBytes(16)))
            {
                var plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }
    }
}
