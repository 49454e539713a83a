/*
 * Declares the options dialog contracts: a flag set choosing which context menu commands apply,
 * and interfaces for named profiles, tree nodes that can be renamed, deleted or created up to a
 * limit, options that are applied, and leaf nodes that validate themselves.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
  [ComVisible(false)]
  public enum ContextMenuType
  {
    None = 0x0,
    Add = 0x1,
    DeleteRename = 0x2,
    /// <summary>
    /// All is Add and DeleteRename combined, so a bitwise test for either flag also succeeds on
    /// All.
    /// </summary>
    All = 0x3,
  }

  [ComVisible(false)]
  public interface IOptionsProfiles
  {
    string GetProfileNameAt(int index);
    void ProfileToOptions(string profileName, OptionsDialog optionsDialog);
    void AddProfile(OptionsDialog optionsDialog);
    bool ReplaceProfile(OptionsDialog optionsDialog);
    bool RemoveProfile(string name);
    bool RenameProfile(string oldName, string newName);
  }

  [ComVisible(false)]
  public interface IOptionsModifiable
  {
    void ChangeNodeLabel(TreeNode parentNode, string newNodeName);
    void Delete(string[] nodePath);
    OptionsNode CreateNew(TreeNode parentNode, string nodeName);
    int MaxLimit { get; set; }
  }

  [ComVisible(false)]
  public interface IOptionsAppliable
  {
    void Apply();
  }

  [ComVisible(false)]
  public interface IOptionsLeafNode
  {
    bool ValidateNode();
  }
}
