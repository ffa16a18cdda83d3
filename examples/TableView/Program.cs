// A table view as a game fills it: a vertical list of inventory items in a 300×300 scroll view
// under the UI root, cells made on demand and reused from DequeueCell. The program prints the
// cells in view, drags the list up with one touch on a cell, lets it come to rest and prints them
// again.
using System;
using System.Collections.Generic;
using UIExt;
using UnityEngine;

public static class Program
{
    static readonly string[] Items = { "Sword", "Shield", "Bow", "Arrows", "Helmet", "Boots", "Ring", "Amulet", "Potion", "Scroll", "Map", "Lantern" };

    public static int Main()
    {
        NGUIHelper.InitNGUI();
        GameObject scrollObject = NGUITools.AddChild(NGUIHelper.UIParent);
        scrollObject.AddComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0f, 300f, 300f);
        UIScrollView scrollView = scrollObject.AddComponent<UIScrollView>();
        scrollView.movement = UIScrollView.Movement.Vertical;
        scrollView.contentPivot = UIWidget.Pivot.Top;

        GameObject tableObject = NGUITools.AddChild(scrollObject);
        tableObject.AddComponent<UIWidget>();
        UITableview table = tableObject.AddComponent<UITableview>();
        table.verticalSpace = 10f;
        table.numberCellsInTableview = t => (uint)Items.Length;
        table.tableCellSizeForIndex = (t, idx) => new Vector2(300f, 80f);
        table.tableCellAtIndex = (t, idx) =>
        {
            UITableviewCell cell = t.DequeueCell();
            if (cell == null)
            {
                GameObject go = NGUITools.AddChild(t.gameObject);
                go.AddComponent<UILabel>();
                go.AddComponent<BoxCollider>();
                go.AddComponent<UIDragScrollView>().scrollView = scrollView;
                cell = go.AddComponent<UITableviewCell>();
            }
            cell.GetComponent<UILabel>().text = Items[idx];
            return cell;
        };
        table.ReloadData();
        PlayerLoop.RunFrame(1f / 30f);
        Print("after reload", table);

        // A finger goes down on the second cell and moves 300 screen pixels up (200 UI units on
        // this 1080×1920 screen), then lifts; the list glides on and stops.
        GameObject touched = table.GetCellAtIndex(1).gameObject;
        UICamera.Press(touched, new Vector2(540f, 900f));
        UICamera.Drag(new Vector2(0f, 300f));
        PlayerLoop.RunFrame(1f / 30f);
        UICamera.Release(touched);
        PlayerLoop.RunFrames(30, 1f / 30f);
        Print("after a drag", table);
        return 0;
    }

    static void Print(string when, UITableview table)
    {
        List<string> shown = new List<string>();
        for (uint i = 0; i < table.InSightCellCount(); i++)
        {
            UITableviewCell cell = table.GetCellAtOrderIndex(i);
            shown.Add(cell.Index + " " + cell.GetComponent<UILabel>().text + " at y " + cell.transform.localPosition.y);
        }
        Console.WriteLine(when + " (offset " + table.GetScrollviewOffset() + "): " + string.Join(", ", shown));
    }
}
