/*
 * A saved list's id, name and status, with a tap command assigned by its owner.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;

namespace SOLNERIO.Models;

public class ExistingListModel
{
        public int Id { get; set; }
    public string Name { get; set; }
    public string Status { get; set; }
    public Command CommandListTap { get; set; }
}
