// Stand-in for the AutoCAD Plant 3D host (Autodesk.AutoCAD.Customization): menu customization
// files held in memory and saved as plain text files that this stand-in loads again.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;

namespace Autodesk.AutoCAD.Customization
{
    public enum MacroType { Any, CommandPrompt }

    public class DuplicateContainerException : System.Exception
    {
        public DuplicateContainerException(string elementId) : base("Duplicate element " + elementId) { }
    }

    public class CustomizationElement
    {
        public string ElementID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A customization (.cuix) file: one menu group. The main file's partial files are the loaded partial menus.</summary>
    public class CustomizationSection
    {
        public CustomizationSection() { MenuGroup = new MenuGroup(""); }
        public CustomizationSection(string fileName) : this(fileName, true) { }

        /// <summary>
        /// In this stub loadPartials is ignored and a file that does not exist gives an empty
        /// section whose menu group has no name; AutoCAD loads the partial files when loadPartials
        /// is true.
        /// </summary>
        public CustomizationSection(string fileName, bool loadPartials) : this()
        {
            CUIFileName = fileName;
            if (File.Exists(fileName)) Load(fileName);
        }

        public MenuGroup MenuGroup { get; private set; }
        public string CUIFileName { get; set; }
        public string CUIFileBaseName { get { return Path.GetFileNameWithoutExtension(CUIFileName.Substring(CUIFileName.LastIndexOf('\\') + 1)); } }
        public bool IsModified { get; private set; }
        public WorkspaceCollection Workspaces { get; } = new WorkspaceCollection();

        bool IsMainFile
        {
            get { return PartialCuiFileCollection.SamePath(CUIFileName, ApplicationServices.Application.GetSystemVariable("MENUNAME") + ".cuix"); }
        }

        public PartialCuiFileCollection PartialCuiFiles
        {
            get { return new PartialCuiFileCollection(IsMainFile ? ApplicationServices.Application.LoadedPartialMenus : new string[0]); }
        }

        /// <summary>The loaded partial file of a menu group, or null.</summary>
        public CustomizationSection getPartialCUI(string menuGroupName)
        {
            foreach (string file in PartialCuiFiles)
            {
                CustomizationSection partial = new CustomizationSection(file);
                if (partial.MenuGroup.Name == menuGroupName) return partial;
            }
            return null;
        }

        public bool RemovePartialMenu(string fileName, string menuGroupName)
        {
            return IsMainFile && ApplicationServices.Application.UnloadPartialMenu(fileName);
        }

        public PopMenu getPopMenu(string aliasOrName)
        {
            return MenuGroup.PopMenus.FindPopWithAlias(aliasOrName) ?? MenuGroup.PopMenus.FindPopWithName(aliasOrName);
        }

        public Workspace getWorkspace(string name) { return Workspaces.FirstOrDefault(w => w.Name == name); }

        /// <summary>
        /// In this stub this returns an empty list and changes no workspace, whereas AutoCAD merges
        /// the tab into the workspace's ribbon or adds it there.
        /// </summary>
        public ICollection MergeOrAddTabToWorkspace(Workspace workspace, RibbonTabSource tab) { return new ArrayList(); }

        public void RemoveWSToolbarFromAllWorkspaces(Toolbar toolbar, CustomizationSection section)
        {
            foreach (Workspace workspace in Workspaces)
            {
                WorkspaceToolbar item = workspace.WorkspaceToolbars.FindWorkspaceToolbar(toolbar.ElementID, section.MenuGroup.Name);
                if (item != null) workspace.WorkspaceToolbars.Remove(item);
            }
        }

        /// <summary>Writes the menu group to CUIFileName, one element a line.</summary>
        public bool Save()
        {
            // In this stub the file is written as tab-separated text lines that only this stub's
            // Load reads back, not as the zipped XML package AutoCAD writes for a .cuix file.
            List<string> lines = new List<string> { Line("MenuGroup", MenuGroup.Name) };
            foreach (MacroGroup group in MenuGroup.MacroGroups)
            {
                lines.Add(Line("MacroGroup", group.Name));
                foreach (MenuMacro m in group.MenuMacros)
                    lines.Add(Line("Macro", m.ElementID, m.Name, m.Command, m.HelpString, m.SmallImage, m.LargeImage));
            }
            foreach (Toolbar toolbar in MenuGroup.Toolbars)
            {
                lines.Add(Line("Toolbar", toolbar.Name));
                foreach (ToolbarButton b in toolbar.ToolbarItems) lines.Add(Line("Button", b.MacroID, b.Name, b.DrawSeparator.ToString()));
            }
            foreach (PopMenu pop in MenuGroup.PopMenus)
            {
                lines.Add(Line("PopMenu", pop.Name, pop.ElementID, string.Join(",", pop.Aliases.Cast<string>())));
                foreach (PopMenuItemBase item in pop.PopMenuItems)
                {
                    PopMenuRef reference = item as PopMenuRef;
                    PopMenuItem menuItem = item as PopMenuItem;
                    lines.Add(reference != null ? Line("Ref", reference.MenuReference, reference.ElementID)
                        : menuItem.IsSeparator ? Line("Separator") : Line("Item", menuItem.MacroID, menuItem.Name, menuItem.ElementID));
                }
            }
            string folder = Path.GetDirectoryName(CUIFileName);
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            File.WriteAllLines(CUIFileName, lines);
            IsModified = false;
            return true;
        }

        static string Line(string kind, params string[] fields) { return kind + "\t" + string.Join("\t", fields.Select(f => f ?? "")); }

        void Load(string fileName)
        {
            MacroGroup macros = null;
            Toolbar toolbar = null;
            PopMenu pop = null;
            foreach (string line in File.ReadAllLines(fileName))
            {
                string[] f = line.Split('\t');
                switch (f[0])
                {
                    case "MenuGroup": MenuGroup.Name = f[1]; break;
                    case "MacroGroup": macros = new MacroGroup(f[1], MenuGroup); break;
                    case "Macro": macros.CreateMenuMacro(f[2], f[3], f[1], f[4], MacroType.CommandPrompt, f[5], f[6], null); break;
                    case "Toolbar": toolbar = new Toolbar(f[1], MenuGroup); break;
                    case "Button": new ToolbarButton(f[1], f[2], toolbar, -1).DrawSeparator = bool.Parse(f[3]); break;
                    case "PopMenu":
                        StringCollection aliases = new StringCollection();
                        aliases.AddRange(f[3].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                        pop = new PopMenu(f[1], aliases, f[2], MenuGroup);
                        break;
                    case "Item": new PopMenuItem(pop, f[1], f[2], f[3]); break;
                    case "Separator": new PopMenuItem(pop); break;
                    case "Ref": pop.PopMenuItems.Add(new PopMenuRef(f[1]) { ElementID = f[2] }); break;
                }
            }
        }
    }

    public class PartialCuiFileCollection : IEnumerable<string>
    {
        readonly IEnumerable<string> _files;
        internal PartialCuiFileCollection(IEnumerable<string> files) { _files = files; }

        /// <summary>Compares as Windows paths: either slash, any letter case.</summary>
        public bool Contains(string fileName) { return _files.Any(f => SamePath(f, fileName)); }

        internal static bool SamePath(string a, string b) { return string.Equals(a.Replace('\\', '/'), b.Replace('\\', '/'), StringComparison.OrdinalIgnoreCase); }

        public IEnumerator<string> GetEnumerator() { return _files.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class MenuGroup : CustomizationElement
    {
        internal MenuGroup(string name) { Name = name; }
        internal readonly List<MacroGroup> MacroGroups = new List<MacroGroup>();
        public ToolbarCollection Toolbars { get; } = new ToolbarCollection();
        public PopMenuCollection PopMenus { get; } = new PopMenuCollection();
        public RibbonRoot RibbonRoot { get; } = new RibbonRoot();

        public MacroGroup FindMacroGroup(string name) { return MacroGroups.Find(g => g.Name == name); }
    }

    public class MacroGroup : CustomizationElement
    {
        public MacroGroup(string name, MenuGroup parent)
        {
            Name = name;
            parent.MacroGroups.Add(this);
        }

        public MenuMacroCollection MenuMacros { get; } = new MenuMacroCollection();

        public MenuMacro CreateMenuMacro(string name, string command, string tag, string helpString, MacroType type,
            string smallImage, string largeImage, string labelId)
        {
            if (MenuMacros.Any(m => m.ElementID == tag)) throw new DuplicateContainerException(tag);
            MenuMacro macro = new MenuMacro { Name = name, Command = command, ElementID = tag, HelpString = helpString, SmallImage = smallImage, LargeImage = largeImage };
            MenuMacros.Add(macro);
            return macro;
        }
    }

    public class MenuMacro : CustomizationElement
    {
        public string Command { get; set; }
        public string HelpString { get; set; }
        public string SmallImage { get; set; }
        public string LargeImage { get; set; }
    }

    public class ElementCollection<T> : IEnumerable<T>
    {
        internal readonly List<T> Items = new List<T>();
        public int Count { get { return Items.Count; } }
        public T this[int index] { get { return Items[index]; } }
        /// <summary>Adds the item, even one the collection holds already (as the host's collections do).</summary>
        public void Add(T item) { Items.Add(item); }
        public bool Remove(T item) { return Items.Remove(item); }
        public IEnumerator<T> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class MenuMacroCollection : ElementCollection<MenuMacro> { }

    /// <summary>A toolbar; its alias is its name.</summary>
    public class Toolbar : CustomizationElement
    {
        public Toolbar(string name, MenuGroup owner)
        {
            Name = name;
            ElementID = name;
            owner.Toolbars.Add(this);
        }

        public ElementCollection<ToolbarButton> ToolbarItems { get; } = new ElementCollection<ToolbarButton>();
    }

    public class ToolbarCollection : ElementCollection<Toolbar>
    {
        public Toolbar FindToolbarWithAlias(string alias) { return Items.Find(t => t.Name == alias); }
        public Toolbar FindToolbarWithName(string name) { return Items.Find(t => t.Name == name); }
    }

    public class ToolbarButton : CustomizationElement
    {
        public ToolbarButton(string macroId, string name, Toolbar owner, int index)
        {
            MacroID = macroId;
            Name = name;
            if (index < 0) owner.ToolbarItems.Items.Add(this); else owner.ToolbarItems.Items.Insert(index, this);
        }

        public string MacroID { get; set; }
        public bool DrawSeparator { get; set; }
    }

    public class PopMenu : CustomizationElement
    {
        public PopMenu(string name, StringCollection aliases, string tag, MenuGroup owner)
        {
            Name = name;
            Aliases = aliases;
            ElementID = tag;
            owner.PopMenus.Add(this);
        }

        public StringCollection Aliases { get; }
        public ElementCollection<PopMenuItemBase> PopMenuItems { get; } = new ElementCollection<PopMenuItemBase>();
    }

    public class PopMenuCollection : ElementCollection<PopMenu>
    {
        public PopMenu FindPopWithAlias(string alias) { return Items.Find(p => p.Aliases.Contains(alias)); }
        public PopMenu FindPopWithName(string name) { return Items.Find(p => p.Name == name); }
    }

    public class PopMenuItemBase : CustomizationElement
    {
        protected void AddTo(PopMenu owner, int index)
        {
            if (index < 0) owner.PopMenuItems.Items.Add(this); else owner.PopMenuItems.Items.Insert(index, this);
        }
    }

    /// <summary>A menu item that runs a macro, or a separator.</summary>
    public class PopMenuItem : PopMenuItemBase
    {
        public PopMenuItem(PopMenu owner) { IsSeparator = true; AddTo(owner, -1); }

        public PopMenuItem(MenuMacro macro, string name, PopMenu owner, int index)
        {
            MacroID = macro == null ? null : macro.ElementID;
            Name = name;
            AddTo(owner, index);
        }

        internal PopMenuItem(PopMenu owner, string macroId, string name, string elementId)
        {
            MacroID = macroId;
            Name = name;
            ElementID = elementId;
            AddTo(owner, -1);
        }

        public string MacroID { get; }
        public bool IsSeparator { get; }
    }

    /// <summary>A menu item that opens another pop menu, named by its element id.</summary>
    public class PopMenuRef : PopMenuItemBase
    {
        public PopMenuRef(PopMenu menu, PopMenu owner, int index)
        {
            MenuReference = menu.ElementID;
            AddTo(owner, index);
        }

        internal PopMenuRef(string menuReference) { MenuReference = menuReference; }

        public string MenuReference { get; }
    }

    public class Workspace : CustomizationElement
    {
        public WSRibbonRoot WorkspaceRibbonRoot { get; } = new WSRibbonRoot();
        public WorkspaceToolbarCollection WorkspaceToolbars { get; } = new WorkspaceToolbarCollection();
        public WorkspacePopMenuCollection WorkspacePopMenus { get; } = new WorkspacePopMenuCollection();
    }

    public class WorkspaceCollection : ElementCollection<Workspace> { }

    public class WorkspaceToolbar : CustomizationElement
    {
        public WorkspaceToolbar(Workspace workspace, Toolbar toolbar) { ElementID = toolbar.ElementID; Name = toolbar.Name; }
    }

    public class WorkspaceToolbarCollection : ElementCollection<WorkspaceToolbar>
    {
        /// <summary>
        /// In this stub the menuGroup argument is ignored, so a toolbar with the same element id
        /// from another menu group matches too; AutoCAD matches on both.
        /// </summary>
        public WorkspaceToolbar FindWorkspaceToolbar(string toolbarId, string menuGroup) { return Items.Find(t => t.ElementID == toolbarId); }
    }

    public class WorkspacePopMenu : CustomizationElement
    {
        public WorkspacePopMenu(Workspace workspace, PopMenu menu) { ElementID = menu.ElementID; Name = menu.Name; }
    }

    public class WorkspacePopMenuCollection : ElementCollection<WorkspacePopMenu>
    {
        /// <summary>
        /// In this stub menuGroup is ignored as well, matching on the element id alone, unlike
        /// AutoCAD.
        /// </summary>
        public WorkspacePopMenu FindWorkspacePopMenu(string menuId, string menuGroup) { return Items.Find(p => p.ElementID == menuId); }
    }

    /// <summary>A workspace's ribbon: the stand-in's workspaces reference no ribbon tabs.</summary>
    public class WSRibbonRoot
    {
        public object FindTabReference(string menuGroup, string elementId) { return null; }
    }

    public class RibbonRoot
    {
        /// <summary>
        /// Always null in this stub, unlike AutoCAD, which returns the ribbon tab carrying that
        /// alias.
        /// </summary>
        public RibbonTabSource FindTabWithAlias(string alias) { return null; }
    }

    public class RibbonTabSource : CustomizationElement { }
}
