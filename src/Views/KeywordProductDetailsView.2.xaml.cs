using BarcodeScanner.Mobile.Maui;
using Mopups.Services;
using Plugin.InAppBilling;
using SOLNERIO.Enums;
using SOLNERIO.Models;
using SOLNERIO.Resources.Localization;
using SOLNERIO.Services;
using SOLNERIO.Services.Providers;
using SOLNERIO.ViewModels;
using SOLNERIO.ViewModels.Popups;
using static SOLNERIO.Globals;

namespace SOLNERIO.Views;

public partial class KeywordProductDetailsView : ContentPage {}
