/*
 * Applies translated text from a language source to WinForms and Krypton UI elements. A Lang wraps
 * one Napisy instance, built from a file name, a stream or an XmlDocument, and every method reads
 * through it by section, key and, for multi-valued entries, a value name. WczytajAutoDlaKontenera
 * walks a control tree recursively, handing ribbons to LoadLangToRibbon and buttons, labels and
 * button specs to their own loaders. Context menus, tool strips and KryptonManager global strings
 * have separate entry points. Most lookups that return null leave the existing UI text in place,
 * so missing entries keep the designer text.
 */
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Ribbon;
using ComponentFactory.Krypton.Toolkit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;

/// <summary>
/// Modifies the controls passed in, in place. A subclass can override CzyPominacBoWczytaSieSama to
/// keep chosen controls out of the automatic walk.
/// </summary>
public class Lang
{
    private ToolTip _ToolTiper;
    private string fileName;
    /// <summary>
    /// Public, so callers can query the source directly; such direct reads skip the "#47"
    /// replacement done by Lang.ReadString.
    /// </summary>
    public Napisy langfile;
    private string rootName;
        
    /// <summary>
    /// Keeps fileName and rootName alongside the Napisy instance built from them.
    /// </summary>
    public Lang(string fileName, string rootName)
    {
        this.fileName = fileName;
        this.rootName = rootName;
        langfile = new Napisy(fileName, rootName, false);
    }

    /// <summary>
    /// Defaults the root element name to "Settings"; the stream overload below uses the same
    /// default.
    /// </summary>
    public Lang(string fileName)
        : this(fileName, "Settings") { }

    /// <summary>
    /// Napisy is created from the stream alone, so fileName stays null and rootName is only
    /// recorded in this object.
    /// </summary>
    public Lang(Stream file, string rootName)
    {
        this.rootName = rootName;

        langfile = new Napisy(file);
    }

    public Lang(Stream file)
        : this(file, "Settings") { }

    /// <summary>
    /// rootName is fixed to "Settings" because this overload takes no name.
    /// </summary>
    public Lang(XmlDocument xmlDocument)
    {
        this.rootName = "Settings";
        langfile = new Napisy(xmlDocument);
    }

    /// <summary>
    /// Unlike the raw langfile calls used by the automatic loaders, this wrapper turns each "#47"
    /// in the result into "/", so "In#47Out" becomes "In/Out", and a null result stays null. Of the
    /// loaders here, only LoadGlobalString reads through this method, so only its strings get the
    /// replacement.
    /// </summary>
    public string ReadString(string section, string name, string defaultValue)
    {
        string s = langfile.ReadString(section, name, defaultValue);
        if (s != null)
            return s.Replace("#47", "/");
        return null;
    }

    /// <summary>
    /// Reads one named value of an entry, without the "#47" replacement.
    /// </summary>
    public string ReadStringFromValue(string section, string name, string valueName, string defaultValue)
    {
        return langfile.ReadStringExactValue(section, name, valueName, defaultValue);
    }

    public ToolTip ToolTiper
    {
        set { _ToolTiper = value; }
    }

    /// <summary>
    /// Overload without a skip list.
    /// </summary>
    public void WczytajAutoDlaKontenera(Control.ControlCollection controls, bool CzyToForma, string nazwaFormy)
    {
        this.WczytajAutoDlaKontenera(controls, CzyToForma, nazwaFormy, null);
    }

    /// <summary>
    /// Checked first for every control in the walk. Returning true skips that control and all its
    /// children; the base version never skips.
    /// </summary>
    public virtual bool CzyPominacBoWczytaSieSama(Control kontrolka)
    {
        return false;
    }


    /// <summary>
    /// Recursion covers navigator pages, header-group panels and the children of ordinary controls,
    /// always with CzyToForma false, so only the top call renames the form. Every key is looked up
    /// in the one section nazwaFormy by control Name, so controls with the same name in different
    /// containers get the same text.
    /// </summary>
    public void WczytajAutoDlaKontenera(Control.ControlCollection kontener, bool CzyToForma, string nazwaFormy, List<string> skipControls)
    {
        // Owner is cast to Form, so CzyToForma may be true only when the collection belongs to a
        // Form. The title key is the form's Name, and the current title is passed as the default.
        if (CzyToForma)
        {
            ((Form)kontener.Owner).Text = langfile.ReadString(nazwaFormy, ((Form)kontener.Owner).Name, ((Form)kontener.Owner).Text);
        }

        foreach (Control kontrolka in kontener)
        {
            if (CzyPominacBoWczytaSieSama(kontrolka))
                continue;
            // Ribbons are handled entirely by LoadLangToRibbon; their child controls are not
            // walked here.
            if (kontrolka is KryptonRibbon)
            {
                var kontrolkaRibbon = ((KryptonRibbon)kontrolka);
                this.LoadLangToRibbon(nazwaFormy, ref kontrolkaRibbon);
            }
            else if (LoadTextToKryptonButtonOrKryptonLabel(kontrolka, nazwaFormy))
            {
                // The helper returns true for buttons, labels and colour buttons after translating
                // them, so their children are never visited.
                continue;
            }
            else if (kontrolka is KryptonNavigator)
            {
                // For each page up to four named values are read, and a null result leaves that
                // property unchanged; the page's contents are then walked with the same section.
                for (int j = 0; j < ((KryptonNavigator)kontrolka).Pages.Count; j++)
                {
                    KryptonPage kryptonPage = ((KryptonNavigator)kontrolka).Pages[j];
                    string s;
                    s = langfile.ReadStringExactValue(nazwaFormy, kryptonPage.Name, "Text", null);
                    if (s != null)
                        kryptonPage.Text = s;
                    s = langfile.ReadStringExactValue(nazwaFormy, kryptonPage.Name, "TextDescription", null);//Tooltip body
                    if (s != null)
                        kryptonPage.TextDescription = s;
                    s = langfile.ReadStringExactValue(nazwaFormy, kryptonPage.Name, "TextTitle", null);//Tooltip title;
                    if (s != null)
                        kryptonPage.TextTitle = s;
                    s = langfile.ReadStringExactValue(nazwaFormy, kryptonPage.Name, "ToolTipBody", null);
                    if (s != null)
                    {
                        // ToolTipTitle copies TextTitle after the TextTitle lookup above, so it
                        // carries the translated title when one exists; this must stay after that
                        // assignment.
                        kryptonPage.ToolTipTitle = kryptonPage.TextTitle;
                        kryptonPage.ToolTipBody = s;
                    }
                    WczytajAutoDlaKontenera(kryptonPage.Controls, false, nazwaFormy);
                }
            }
            else
            {
                // This is a separate if and not part of the chain below. A group box therefore
                // also reaches the final else branch, which may overwrite Text from the plain
                // entry and walks its child controls.
                if (kontrolka is KryptonGroupBox)
                {
                    string s = langfile.ReadStringExactValue(nazwaFormy, ((KryptonGroupBox)kontrolka).Name, "value", null);
                    if (s != null)
                        ((KryptonGroupBox)kontrolka).Values.Heading = s;
                }
                if (kontrolka is KryptonHeaderGroup)
                {
                    string s = langfile.ReadStringExactValue(nazwaFormy, kontrolka.Name, "PrimaryHeading", null);
                    if (s != null)
                        ((KryptonHeaderGroup)kontrolka).ValuesPrimary.Heading = s;
                    // Only the Panel's controls are walked; the header's button specs are
                    // translated separately below.
                    if (((KryptonHeaderGroup)kontrolka).Panel.Controls.Count > 0)
                    {
                        this.WczytajAutoDlaKontenera(((KryptonHeaderGroup)kontrolka).Panel.Controls, false, nazwaFormy, skipControls);
                    }
                    for (int j = 0; j < ((KryptonHeaderGroup)kontrolka).ButtonSpecs.Count; j++)
                    {
                        LoadTextToKryptonButton(((KryptonHeaderGroup)kontrolka).ButtonSpecs[j], nazwaFormy);
                    }
                }
                else if (kontrolka is KryptonHeader)
                {
                    // A plain entry for the header wins. Only when it is null are the Text1 and
                    // Text2 values used for the heading and the description.
                    string s = langfile.ReadString(nazwaFormy, kontrolka.Name, null);
                    if (s != null)
                    {
                        kontrolka.Text = s;
                    }
                    else
                    {
                        s = langfile.ReadStringExactValue(nazwaFormy, kontrolka.Name, "Text1", null);

                        if (s != null)
                            ((KryptonHeader)kontrolka).Values.Heading = s;

                        s = langfile.ReadStringExactValue(nazwaFormy, kontrolka.Name, "Text2", null);

                        if (s != null)
                            ((KryptonHeader)kontrolka).Values.Description = s;
                    }
                }
                else if (kontrolka is KryptonTextBox)
                {
                    // Same precedence as the header: a plain entry sets Text and skips both the
                    // Text1/Text2 values and the button specs.
                    string s = langfile.ReadString(nazwaFormy, kontrolka.Name, null);
                    if (s != null)
                    {
                        kontrolka.Text = s;
                    }
                    else
                    {
                        s = langfile.ReadStringExactValue(nazwaFormy, kontrolka.Name, "Text1", null);

                        if (s != null)
                            kontrolka.Text = s;

                        s = langfile.ReadStringExactValue(nazwaFormy, kontrolka.Name, "Text2", null);

                        if (s != null && kontrolka is KryptonHeader)
                            ((KryptonHeader)kontrolka).Values.Description = s;


                        // The text box's button specs are translated only when the text box has no
                        // plain entry.
                        for (int j = 0; j < ((KryptonTextBox)kontrolka).ButtonSpecs.Count; j++)
                        {
                            LoadTextToKryptonButton(((KryptonTextBox)kontrolka).ButtonSpecs[j], nazwaFormy);
                        }
                    }
                }
                else
                {
                    string s;
                    // Fallback for every other control: a plain entry replaces Text when present,
                    // and any child controls are walked with the same section and skip list.
                    s = langfile.ReadString(nazwaFormy, kontrolka.Name, null);
                    if (s != null)
                        kontrolka.Text = s;
                    if (kontrolka.Controls.Count > 0)
                    {
                        this.WczytajAutoDlaKontenera(kontrolka.Controls, false, nazwaFormy, skipControls);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Entry point for a Krypton context menu. menu.Tag names the section for every item in it, and
    /// each item's Tag is that item's key.
    /// </summary>
    public void ReadKryptonContextMenu(KryptonContextMenu menu)
    {
        ReadKryptonContextItems(menu, menu.Items);
    }

    /// <summary>
    /// Handles a KryptonContextMenuCollection. KryptonContextMenuItems groups pass their inner
    /// collection to ReadKryptonContextMenuItems, and an item's sub-menu comes back here, so the
    /// two methods recurse into each other to any depth. Entries of other types are passed over.
    /// </summary>
    private void ReadKryptonContextItems(KryptonContextMenu menu, KryptonContextMenuCollection _items)
    {
        foreach (KryptonContextMenuItemBase base2 in _items)
        {
            if (base2 is KryptonContextMenuItems)
            {
                KryptonContextMenuItems items = base2 as KryptonContextMenuItems;
                if (items != null)
                    ReadKryptonContextMenuItems(menu, items.Items);
            }
            else
            {
                if (base2 is KryptonContextMenuItem)
                {
                    KryptonContextMenuItem _item = base2 as KryptonContextMenuItem;

                    // Items without a Tag keep their text, but their sub-items are still visited.
                    // When the item and the menu have a Tag, Text receives whatever the lookup returns, with
                    // null as the default.
                    if (_item.Tag != null && menu.Tag != null)
                        _item.Text = langfile.ReadStringExactValue(menu.Tag.ToString(), _item.Tag.ToString(), "value", null);
                    if (_item.Items.Count > 0)
                    {
                        this.ReadKryptonContextItems(menu, _item.Items);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counterpart of ReadKryptonContextItems for the item collection inside a
    /// KryptonContextMenuItems group. A missing menu Tag is reported through Logger.LogInfo once
    /// per collection visited. The walk still goes on, but no text changes, because every
    /// assignment also needs menu.Tag.
    /// </summary>
    private void ReadKryptonContextMenuItems(KryptonContextMenu menu, KryptonContextMenuItemCollection itemsCollection)
    {
        if (menu.Tag == null)
            Logger.LogInfo("menu.Tag == null; " + menu.ToString());
        foreach (KryptonContextMenuItemBase base2 in itemsCollection)
        {
            if (base2 is KryptonContextMenuItems)
            {
                KryptonContextMenuItems items = base2 as KryptonContextMenuItems;
                this.ReadKryptonContextMenuItems(menu, items.Items);
            }
            else if (base2 is KryptonContextMenuItem)
            {
                KryptonContextMenuItem _item = base2 as KryptonContextMenuItem;
                if (_item.Tag != null && menu.Tag != null)
                    _item.Text = langfile.ReadStringExactValue(menu.Tag.ToString(), _item.Tag.ToString(), "value", null);
                if (_item.Items.Count > 0)
                {
                    this.ReadKryptonContextItems(menu, _item.Items);
                }
            }
        }
    }

    /// <summary>
    /// Returns true for KryptonButton, KryptonLabel and KryptonColorButton whether or not any text
    /// was found, which tells the container walk to stop there. A plain entry sets Text; otherwise
    /// the "Text" and "Text2" values set Text and ExtraText on buttons and labels.
    /// </summary>
    internal bool LoadTextToKryptonButtonOrKryptonLabel(Control kontrolka, string nazwaFormy)
    {
        if (kontrolka is KryptonButton || kontrolka is KryptonLabel || kontrolka is KryptonColorButton)
        {
            string s = langfile.ReadString(nazwaFormy, kontrolka.Name, null);
            if (s != null)
            {
                kontrolka.Text = s;
            }
            else
            {
                var kontrolkaButton = kontrolka as KryptonButton;
                var kontrolkaLabel = kontrolka as KryptonLabel;

                // Both values are read up front, so the button and label branches share one pair
                // of lookups.
                s = langfile.ReadStringExactValue(nazwaFormy, kontrolka.Name, "Text", null);
                string stxt2 = langfile.ReadStringExactValue(nazwaFormy, kontrolka.Name, "Text2", null);
                if (kontrolkaButton != null)
                {
                    if (s != null)
                        kontrolkaButton.Text = s;
                    if (stxt2 != null)
                        kontrolkaButton.Values.ExtraText = stxt2;
                }
                else if (kontrolkaLabel != null)
                {
                    if (s != null)
                        kontrolkaLabel.Text = s;
                    if (stxt2 != null)
                        kontrolkaLabel.Values.ExtraText = stxt2;
                }
            }

            // Colour-picker captions come from the fixed "Ribbon" section, not the form's section,
            // with each key passed as its own default, and they are assigned on every call.
            if (kontrolka is KryptonColorButton)
            {
                ((KryptonColorButton)kontrolka).Strings.MoreColors = langfile.ReadString("Ribbon", "MoreColors", "MoreColors");
                ((KryptonColorButton)kontrolka).Strings.RecentColors = langfile.ReadString("Ribbon", "RecentColors", "RecentColors");
                ((KryptonColorButton)kontrolka).Strings.StandardColors = langfile.ReadString("Ribbon", "StandardColors", "StandardColors");
                ((KryptonColorButton)kontrolka).Strings.ThemeColors = langfile.ReadString("Ribbon", "ThemeColors", "ThemeColors");
                ((KryptonColorButton)kontrolka).Strings.NoColor = langfile.ReadString("Ribbon", "NoColor", "NoColor");
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Button specs are keyed by UniqueName, not Name. Precedence matches the header: a plain entry
    /// sets Text only; otherwise the Text1, Text2 and Tip values are applied.
    /// </summary>
    internal void LoadTextToKryptonButton(ButtonSpec kontrolka, string nazwaFormy)
    {
        string s = langfile.ReadString(nazwaFormy, kontrolka.UniqueName, null);
        if (s != null)
        {
            kontrolka.Text = s;
        }
        else
        {
            s = langfile.ReadStringExactValue(nazwaFormy, kontrolka.UniqueName, "Text1", null);

            if (s != null)
                kontrolka.Text = s;

            s = langfile.ReadStringExactValue(nazwaFormy, kontrolka.UniqueName, "Text2", null);

            if (s != null)
                kontrolka.ExtraText = s;

            s = langfile.ReadStringExactValue(nazwaFormy, kontrolka.UniqueName, "Tip", null);
            if (s != null)
            {
                kontrolka.ToolTipBody = s;
                // The tooltip title is taken from Text after the Text1 lookup above, so a
                // translated caption also serves as the title.
                kontrolka.ToolTipTitle = kontrolka.Text;
                kontrolka.AllowInheritToolTipTitle = true;
            }
        }
    }

    /// <summary>
    /// Translates the whole ribbon in section sekcja: QAT buttons, colour strings, the application
    /// button with its specs and menu, then each tab, group and group item. Most keys come from
    /// Tag, and untagged elements are skipped, except tabs and the application button, whose
    /// current text serves as the key.
    /// </summary>
    internal void LoadLangToRibbon(string sekcja, ref KryptonRibbon ribbon)
    {
        //QAT BUTTONS
        if (ribbon.QATButtons.Count > 0)
        {
            foreach (System.ComponentModel.Component c in ribbon.QATButtons)
            {
                var b = ((KryptonRibbonQATButton)c);
                // QAT buttons need a Tag, and their "Tip" value becomes only the tooltip title.
                if (b.Tag == null)
                    continue;
                b.ToolTipTitle = langfile.ReadStringExactValue(sekcja, b.Tag.ToString(), "Tip");
            }
        }

        //Ribbon
        ribbon.RibbonStrings.MoreColors = langfile.ReadString(sekcja, "MoreColors", "MoreColors");
        // These colour strings come from the ribbon's own section, while RecentDocuments below
        // comes from the fixed "Ribbon" section.
        ribbon.RibbonStrings.RecentColors = langfile.ReadString(sekcja, "RecentColors", "RecentColors");
        ribbon.RibbonStrings.StandardColors = langfile.ReadString(sekcja, "StandardColors", "StandardColors");
        ribbon.RibbonStrings.ThemeColors = langfile.ReadString(sekcja, "ThemeColors", "ThemeColors");

        //RibbonAppButton
        string tagName = ribbon.RibbonAppButton.AppButtonText;
        // tagName holds the design-time AppButtonText and is used as the key. Because that text is
        // then replaced, a second call on the same ribbon would look up the translated text as the
        // key instead.
        ribbon.RibbonAppButton.AppButtonText = langfile.ReadStringExactValue(sekcja, tagName, "Text");
        ribbon.RibbonAppButton.AppButtonToolTipBody = langfile.ReadStringExactValue(sekcja, tagName, "Tip");
        // The tooltip title copies the caption just translated, so this line must follow the Text
        // assignment.
        ribbon.RibbonAppButton.AppButtonToolTipTitle = ribbon.RibbonAppButton.AppButtonText;

        for (int i = 0; i < ribbon.RibbonAppButton.AppButtonSpecs.Count; i++)
        {
            LoadTextToKryptonButton(ribbon.RibbonAppButton.AppButtonSpecs[i], sekcja);
        }



        //RibbonAppButton Items
        foreach (KryptonContextMenuItemBase k in ribbon.RibbonAppButton.AppButtonMenuItems)
        {
            if (k is KryptonContextMenuItem)
            {
                KryptonContextMenuItem item = k as KryptonContextMenuItem;
                if (item.Tag != null)
                {
                    tagName = item.Tag.ToString();
                    string s = langfile.ReadStringExactValue(sekcja, tagName, "Text1", null);
                    // An item with a non-empty "Text1" value gets it, plus "Text2" (default empty)
                    // as ExtraText. Otherwise the plain entry is used, with the tag itself as the
                    // default.
                    if (string.IsNullOrEmpty(s))
                        item.Text = langfile.ReadString(sekcja, tagName, tagName);
                    else
                    {
                        item.Text = s;
                        item.ExtraText = langfile.ReadStringExactValue(sekcja, tagName, "Text2", "");
                    }
                    // Only the first child is examined, and only when it is a
                    // KryptonContextMenuItems group. Its tagged items take Text1 and Text2 when
                    // Text1 is non-empty; otherwise they keep their text.
                    if (item.Items.Count > 0 && item.Items[0] is KryptonContextMenuItems)
                    {
                        KryptonContextMenuItems its = (KryptonContextMenuItems)item.Items[0];

                        for (int j = 0; j < its.Items.Count; j++)
                        {
                            if (its.Items[j] is KryptonContextMenuItem && ((KryptonContextMenuItem)its.Items[j]).Tag != null)
                            {
                                tagName = ((KryptonContextMenuItem)its.Items[j]).Tag.ToString();
                                s = langfile.ReadStringExactValue(sekcja, tagName, "Text1", null);
                                if (!string.IsNullOrEmpty(s))
                                {
                                    ((KryptonContextMenuItem)its.Items[j]).Text = s;
                                    ((KryptonContextMenuItem)its.Items[j]).ExtraText = langfile.ReadStringExactValue(sekcja, tagName, "Text2", "");
                                }
                            }
                        }
                    }
                }

            }
            else if (k is KryptonContextMenuHeading)
            {
                KryptonContextMenuHeading item = k as KryptonContextMenuHeading;
                if (item.Tag != null)
                {
                    tagName = item.Tag.ToString();
                    string s = langfile.ReadStringExactValue(sekcja, tagName, "value", null);
                    // Unlike the items above, the result is assigned without a null check.
                    item.Text = s;
                }
            }
        }

        //Ribbon Strings
        ribbon.RibbonStrings.RecentDocuments = langfile.ReadString("Ribbon", "RecentDocuments", "RecentDocuments");

        // A tab's key is its Tag text, or its current Text when it has no Tag, so untagged tabs
        // rely on still having their design-time text when this runs.
        for (int i = 0; i < ribbon.RibbonTabs.Count; i++)
        {
            if (ribbon.RibbonTabs[i].Tag == null)
                tagName = ribbon.RibbonTabs[i].Text;
            else
                tagName = ribbon.RibbonTabs[i].Tag.ToString();
            // Tab text is always assigned from the lookup, with no null check.
            ribbon.RibbonTabs[i].Text = langfile.ReadString(sekcja, tagName);
            for (int j = 0; j < ribbon.RibbonTabs[i].Groups.Count; j++)
            {
                KryptonRibbonGroup gkr = ribbon.RibbonTabs[i].Groups[j];
                // An untagged group keeps its text, and none of its items are translated.
                if (gkr.Tag == null)
                {
                    continue;
                }
                tagName = gkr.Tag.ToString();
                // TextLine2 uses null as its default, while the item Text2 values below default to
                // empty.
                gkr.TextLine1 = langfile.ReadStringExactValue(sekcja, tagName, "Text1");
                gkr.TextLine2 = langfile.ReadStringExactValue(sekcja, tagName, "Text2", null);

                for (int l = 0; l < gkr.Items.Count; l++)
                {
                    KryptonRibbonGroupContainer gcont = gkr.Items[l];
                    // Only KryptonRibbonGroupLines and KryptonRibbonGroupTriple containers are
                    // entered. For any other container ii stays 0 and the inner loop does nothing.
                    int ii = 0;
                    if (gcont is KryptonRibbonGroupLines)
                        ii = ((KryptonRibbonGroupLines)gcont as KryptonRibbonGroupLines).Items.Count;
                    if (gcont is KryptonRibbonGroupTriple)
                        ii = ((KryptonRibbonGroupTriple)gcont as KryptonRibbonGroupTriple).Items.Count;
                    for (int k = 0; k < ii; k++)
                    {
                        object gitem = null;
                        if (gcont is KryptonRibbonGroupLines)
                            gitem = ((KryptonRibbonGroupLines)gcont as KryptonRibbonGroupLines).Items[k];
                        if (gcont is KryptonRibbonGroupTriple)
                            gitem = ((KryptonRibbonGroupTriple)gcont as KryptonRibbonGroupTriple).Items[k];
                        if (gitem == null)
                            continue;
                        object gitem_1;
                        gitem_1 = gitem;
                        // Buttons, labels, check boxes and radio buttons need a Tag. Text1 becomes
                        // line one, Text2 and Tip default to empty, and the tooltip title is
                        // copied from line one only when a tip exists.
                        if (gitem_1 is KryptonRibbonGroupButton)
                        {
                            if (((KryptonRibbonGroupButton)gitem as KryptonRibbonGroupButton).Tag == null)
                                continue;

                            tagName = ((KryptonRibbonGroupItem)gitem as KryptonRibbonGroupButton).Tag.ToString();
                            // Buttons also skip a Tag whose text is empty.
                            if (!string.IsNullOrEmpty(tagName))
                            {
                                var gitemButton = gitem as KryptonRibbonGroupButton;
                                gitemButton.TextLine1 = langfile.ReadStringExactValue(sekcja, tagName, "Text1");
                                gitemButton.TextLine2 = langfile.ReadStringExactValue(sekcja, tagName, "Text2", "");
                                gitemButton.ToolTipBody = langfile.ReadStringExactValue(sekcja, tagName, "Tip", "");
                                if (!string.IsNullOrEmpty(gitemButton.ToolTipBody))
                                    gitemButton.ToolTipTitle = gitemButton.TextLine1;
                            }
                        }
                        else if (gitem_1 is KryptonRibbonGroupLabel)
                        {
                            if (((KryptonRibbonGroupLabel)gitem as KryptonRibbonGroupLabel).Tag == null)
                                continue;

                            tagName = ((KryptonRibbonGroupItem)gitem as KryptonRibbonGroupLabel).Tag.ToString();
                            var gitemLabel = gitem as KryptonRibbonGroupLabel;
                            gitemLabel.TextLine1 = langfile.ReadStringExactValue(sekcja, tagName, "Text1");
                            gitemLabel.TextLine2 = langfile.ReadStringExactValue(sekcja, tagName, "Text2", "");
                            gitemLabel.ToolTipBody = langfile.ReadStringExactValue(sekcja, tagName, "Tip", "");
                            if (!string.IsNullOrEmpty(gitemLabel.ToolTipBody))
                                gitemLabel.ToolTipTitle = gitemLabel.TextLine1;
                        }
                        else if (gitem_1 is KryptonRibbonGroupNumericUpDown)
                        {
                            // The numeric up-down itself gets no text. Only its tagged button
                            // specs receive their "value" entry, defaulting to empty.
                            var gitemNumericUpDown = gitem as KryptonRibbonGroupNumericUpDown;
                            if (gitemNumericUpDown.ButtonSpecs.Count > 0)
                            {
                                foreach (ButtonSpecAny bsa in gitemNumericUpDown.ButtonSpecs)
                                {
                                    if (bsa.Tag != null)
                                    {
                                        tagName = bsa.Tag.ToString();

                                        bsa.Text = langfile.ReadStringExactValue(sekcja, tagName, "value", "");
                                    }
                                }
                            }
                        }
                        else if (gitem_1 is KryptonRibbonGroupCheckBox)
                        {
                            if (((KryptonRibbonGroupCheckBox)gitem as KryptonRibbonGroupCheckBox).Tag == null)
                                continue;

                            tagName = ((KryptonRibbonGroupItem)gitem as KryptonRibbonGroupCheckBox).Tag.ToString();
                            var gitemCheckBox = gitem as KryptonRibbonGroupCheckBox;
                            gitemCheckBox.TextLine1 = langfile.ReadStringExactValue(sekcja, tagName, "Text1");
                            gitemCheckBox.TextLine2 = langfile.ReadStringExactValue(sekcja, tagName, "Text2", "");
                            gitemCheckBox.ToolTipBody = langfile.ReadStringExactValue(sekcja, tagName, "Tip", "");
                            if (!string.IsNullOrEmpty(gitemCheckBox.ToolTipBody))
                                gitemCheckBox.ToolTipTitle = gitemCheckBox.TextLine1;
                        }
                        else if (gitem_1 is KryptonRibbonGroupRadioButton)
                        {
                            if (((KryptonRibbonGroupRadioButton)gitem as KryptonRibbonGroupRadioButton).Tag == null)
                                continue;

                            tagName = ((KryptonRibbonGroupItem)gitem as KryptonRibbonGroupRadioButton).Tag.ToString();
                            var gitemRadioButton = gitem as KryptonRibbonGroupRadioButton;
                            gitemRadioButton.TextLine1 = langfile.ReadStringExactValue(sekcja, tagName, "Text1");
                            gitemRadioButton.TextLine2 = langfile.ReadStringExactValue(sekcja, tagName, "Text2", "");
                            gitemRadioButton.ToolTipBody = langfile.ReadStringExactValue(sekcja, tagName, "Tip", "");
                            if (!string.IsNullOrEmpty(gitemRadioButton.ToolTipBody))
                                gitemRadioButton.ToolTipTitle = gitemRadioButton.TextLine1;
                        }
                        else if (gitem_1 is KryptonRibbonGroupCustomControl)
                        {
                            // The only custom control translated is a KryptonColorButton, keyed by
                            // its own Tag, with its "value" entry as Text.
                            object ko = ((KryptonRibbonGroupCustomControl)gitem).CustomControl;
                            if (ko is KryptonColorButton)
                            {
                                KryptonColorButton kcb = (KryptonColorButton)ko;
                                if (kcb.Tag == null)
                                    continue;
                                tagName = kcb.Tag.ToString();
                                kcb.Text = langfile.ReadStringExactValue(sekcja, tagName, "value");
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Recursively translates a menu item and every ToolStripMenuItem below it, all keyed by Name
    /// in one section. An empty result, which is the passed default, keeps the existing text; other
    /// ToolStripItem kinds are not entered.
    /// </summary>
    private void WczytajDlaToolStripMenuItem(ToolStripMenuItem MenuItem, string XmlSection)
    {
        string s;
        s = (langfile.ReadString(XmlSection, MenuItem.Name, ""));
        if (s.Length > 0) MenuItem.Text = s;
        foreach (ToolStripItem tsi in MenuItem.DropDownItems)
        {
            if (tsi is ToolStripMenuItem)
                this.WczytajDlaToolStripMenuItem((ToolStripMenuItem)tsi, XmlSection);
        }
    }

    /// <summary>
    /// Only top-level ToolStripMenuItem entries start the recursion; other item types at this level
    /// are left untouched.
    /// </summary>
    internal void WczytajAutoDlaMenuPodrecznego(ContextMenuStrip menu, string xmlSection)
    {
        for (int i = 0; i < menu.Items.Count; i++)
        {
            if (menu.Items[i] is ToolStripMenuItem)
                WczytajDlaToolStripMenuItem(menu.Items[i] as ToolStripMenuItem, xmlSection);
        }

    }

    /// <summary>
    /// Reads the language identifier from section "Lang", key "Lang", with "??" passed as the
    /// default.
    /// </summary>
    internal string WczytajJezyk()
    {
        return langfile.ReadString("Lang", "Lang", "??");
    }

    /// <summary>
    /// Only top-level ToolStripButton and ToolStripDropDownButton items are translated, by Name.
    /// Items inside drop-downs are not visited, and an empty or null result keeps the current text.
    /// </summary>
    internal void ReadToolStrip(ToolStrip tool, string sekcja)
    {
        string s;
        foreach (ToolStripItem i in tool.Items)
        {
            if (i is ToolStripButton)
            {
                s = langfile.ReadString(sekcja, i.Name, "");
                if (!string.IsNullOrEmpty(s))
                    ((ToolStripButton)i).Text = s;
            }
            else if (i is ToolStripDropDownButton)
            {
                s = langfile.ReadString(sekcja, i.Name, "");
                if (!string.IsNullOrEmpty(s))
                    ((ToolStripDropDownButton)i).Text = s;
            }
        }
    }

    /// <summary>
    /// Reads through this.ReadString, so "#47" becomes "/" in these strings. Each key is also its
    /// English default, so key "Cancel" has default "Cancel".
    /// </summary>
    internal void LoadGlobalString(ComponentFactory.Krypton.Toolkit.KryptonManager manager, string section)
    {
        manager.GlobalStrings.Abort = this.ReadString(section, "Abort", "Abort");
        manager.GlobalStrings.Cancel = this.ReadString(section, "Cancel", "Cancel");
        manager.GlobalStrings.Close = this.ReadString(section, "Close", "Close");
        manager.GlobalStrings.Ignore = this.ReadString(section, "Ignore", "Ignore");
        manager.GlobalStrings.No = this.ReadString(section, "No", "No");
        manager.GlobalStrings.OK = this.ReadString(section, "OK", "OK");
        manager.GlobalStrings.Retry = this.ReadString(section, "Retry", "Retry");
        manager.GlobalStrings.Yes = this.ReadString(section, "Yes", "Yes");
        manager.GlobalStrings.Today = this.ReadString(section, "Today", "Today");
    }
}
