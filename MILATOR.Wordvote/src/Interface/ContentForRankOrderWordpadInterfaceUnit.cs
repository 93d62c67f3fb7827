/*
 * Builds the Wordpad interface unit for a rank-order question from its answer texts. It creates
 * one list on the unit's main broadcast, adds one list item per answer, and adds one rank-submit
 * item for every rank except the last. The sprite references and rank-submit streams are exposed
 * through read-only properties. The finished main broadcast is registered through AddMainEntryCall
 * at the very end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.View;

namespace MILATOR.Wordvote.Interface
{
  public class ContentForRankOrderWordpadInterfaceUnit : WordpadInterfaceUnit
  {
    public ContentForRankOrderWordpadInterfaceUnit(string[] answerTexts)
    {
      // An empty array would make displayedItems 0 and Items[displayedItems - 1] invalid.
      if (answerTexts == null || answerTexts.Length == 0) throw new ArgumentException("answers cannot be null or empty");
      // For n answers this requests 2n broadcasts. Because i starts at 1, answers take indices 1
      // to n and rank-submit items take n+1 to 2n-1; e.g. n = 3 requests 6, with items at 1–3 and
      // submits at 4–5.
      CreateBroadcasts(1 + answerTexts.Length * 2 - 1); // 1 list, items, and answer

      // With a ListLength of 6 and 10 answers this gives 6, while 4 answers give 4.
      var displayedItems = Math.Min(ListLength, answerTexts.Length); // The number of items to allow on screen at any given time
      int contentWidth = 145;
      int i = 1;

      Broadcast.AddCreateList(List = Sprite(null), 4, 56, contentWidth, displayedItems, answerTexts.Length, Broadcasts[i], ListEnum.RankOrder, KeyEnum.Question, false, 1, 154, 62, 157, 104, ColourEnum.Blue, true);
      Broadcast.AddListSelect(0);
      Scroll = Sprite(null);

      // Sized by ListLength, but only the first displayedItems slots get a sprite, so any further
      // slots stay null.
      Items = new ResourceReference[ListLength];
      for (int j = 0; j < displayedItems; j++)
      {
        Items[j] = Sprite(null);
      }
      FirstItem = Items[0];
      // When there are fewer answers than ListLength, this is the sprite for the last answer
      // rather than the last slot of Items.
      LastItem = Items[displayedItems - 1];
      Broadcast.DebugName = "rankOrderContent";

      foreach (var answerText in answerTexts)
      {
        var rankItemText = new WordpadString(answerText, ColourEnum.Black, FontSizeEnum.Normal, contentWidth, 1, false);
        Broadcasts[i].AddListItem(rankItemText, false);
        Broadcasts[i].DebugName = "itemContent" + i.ToString();
        i++;
      }
      
      // One submit entry per rank except the last, so n answers give n-1 entries. A single answer
      // gives an empty array and the loop below adds nothing.
      RankSubmit = new PaintStream[answerTexts.Length - 1];

      for (int r = 0; r < answerTexts.Length - 1; r++)
      {
        var rankSubmitText = new WordpadString(String.Format(Resources.WordpadRank, Analyser.GetPositionLabel(PositionLabelEnum.Ranked, r)), ColourEnum.Black, FontSizeEnum.Normal, 160, 1, false);
        Broadcasts[i].AddListItem(rankSubmitText, false);
        Broadcasts[i].DebugName = "rankSubmit" + i.ToString();
        RankSubmit[r] = Broadcasts[i];
        i++;
      }

      // Registered last, after the list and every item broadcast have been filled in.
      AddMainEntryCall(Broadcast);
    }
    public ResourceReference List { get; private set; }
    public PaintStream[] RankSubmit { get; private set; }
    public ResourceReference[] Items { get; private set; }
    public ResourceReference FirstItem { get; private set; }
    public ResourceReference LastItem { get; private set; }
    public ResourceReference Scroll { get; private set; }
  }
}
