using BarcodeScanner.Mobile.Maui;
using Mopups.Services;
using Plugin.InAppBilling;
using SOLNERIO.Models;
using SOLNERIO.Services;
using SOLNERIO.ViewModels;

namespace SOLNERIO.Views;

public partial class KeywordProductDetailsView : ContentPage {}
