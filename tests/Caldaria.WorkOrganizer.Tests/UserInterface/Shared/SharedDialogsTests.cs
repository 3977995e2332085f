using System;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.Common.CustomAboutInfo;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.AboutCustomInfo;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.AboutInfo;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Advertisement;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Notification;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Shared
{
    public class SharedDialogsTests
    {
        [Fact]
        public void TheAboutBoxNumbersTheLicensedProductsInDeclarationOrder()
        {
            var about = new AboutInfoDialogViewModel((long)(LicenceType.CalendarModule | LicenceType.EmailModule), licenceGrantedForCompany: "Acme");

            about.ViewLoadedCommand.Execute(null);

            Assert.Equal(new[] { "(1) EmailModule", "(2) CalendarModule" }, about.InstalledProducts.Select(p => p.Number + p.ProductName));
            Assert.Equal("Products installed for company /Acme/:", about.InstalledProductsForCompany);
            Assert.True(about.IsDialogActive);
        }

        [Fact]
        public void TheCustomAboutBoxShowsTheTitleAndTextOfTheAboutPlugin()
        {
            ICustomAboutInfo plugin = new AboutInfo.AboutInfo();

            var about = new AboutCustomInfoDialogViewModel((long)LicenceType.All, plugin.ReturnCustomAboutTitle(), plugin.ReturnCustomAboutInformationHtml(), "Acme");

            Assert.Equal("About Product", about.HeaderText);
            Assert.Equal(plugin.ReturnCustomAboutInformationHtml(), about.InformationText);
            Assert.Equal("Products installed for company /Acme/", about.InstalledProductsForCompany);
        }

        [Fact]
        public void TheNotificationShowsLineBreaksAsHtmlBreaks()
        {
            var notification = new NotificationDialogViewModel("Header", "first" + Environment.NewLine + "second");

            Assert.Equal("first<br>second", notification.InformationText);
        }

        [Theory]
        [InlineData(true, "https://proxy.example", "https://proxy.example")]
        [InlineData(false, "https://proxy.example", "https://client.example")]
        [InlineData(true, "", null)]
        public void AClickOnTheAdvertisementOpensTheProxyWhenEnabledOtherwiseTheClientWebsite(bool proxyEnabled, string urlToProxy, string opened)
        {
            string started = null;
            var process = new TestDouble<IManageProcess>().Answer("ProcessStart", a => { started = (string)a[0]; return null; });
            var item = new AdvertisementItem { ProxyEnabled = proxyEnabled, UrlToProxy = urlToProxy, UrlToClientWebsite = "https://client.example" };
            var advertisement = new AdvertisementDialogViewModel(process.Object, 0, item);

            advertisement.PreviewMouseLeftButtonDown(null, null);

            Assert.Equal(opened, started);
        }
    }
}
