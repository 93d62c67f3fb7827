/*
 * An internal contract for an exportable question. It supplies titles, per-answer labels and marks
 * fetched by index, and bonus details. It also gives response and delay summaries computed from an
 * array of Record.
 */
using System;

namespace MILATOR.Wordvote.Logic
{
    internal interface IExcelExportable
    {
        String QuestionTitle { get; }
        Int32  ChoiceCount { get; }
        Int32  MarkableChoiceCount { get; } 
        String AnswerTitle { get;}
        String GetAnswerLabel(Int32 index);
        String GetAnswerShortLabel(Int32 index);        
        SumModeEnum ResponseDetailMode { get; }
        Boolean IsBonusColumn { get; }
        Boolean IsBonusAwarded(Record[] records);
        String GetBonusLabel();
        String GetBonusShortLabel();
        Int32  GetBonusMarks();
        Int32  GetMarkScheme(Int32 answerIndex);
        String GetResponseDetail(Record[] records, Int32 answerIndex);
        String GetDelayTimeDetail(Record[] records);
    }
}
