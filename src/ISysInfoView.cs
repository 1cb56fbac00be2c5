/*
 * Contract for a system-info view: refresh, tab state, hosted control and item selection.
 */
using System.Windows;
using DataModel = Jalrerel.PluginSDK.DataModel;

internal interface ISysInfoView
{
    void Refresh(DataModel.Report report);

    bool IsTabSelected { get; set; }

    UIElement Control { get; }

    void Select(DataModel.BaselineLibraryItem bli);
}
