/*
 * A quiz item whose answer is a single number on an integer scale between two bound properties,
 * which default to 5 and 0. The scale can run in either direction. ScaleDirection and ScaleCount
 * turn the two ends into a step and a number of positions, and ValueToString maps a zero-based
 * position index back to the number shown; ChoiceCount and the answer labels are built on these.
 * TestForErrors stores the first validation problem in ErrorReport. GetResponseDetail reduces a
 * player's records to "1" or "0" for each answer index.
 */
using System;
using System.Xml;
using System.Windows.Controls;

using MILATOR.Response.Wordpad.Interface;
using MILATOR.Wordvote.Interface;
using MILATOR.Wordvote.View;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.Logic
{
	class NumberScaleItem : Item
	{
		public const string StaticXmlType = "numberscale";
		public override string XmlType
		{
			get { return NumberScaleItem.StaticXmlType; }
		}

		/// <summary>
		/// With these defaults the scale runs from 0 to 5, which gives six positions.
		/// </summary>
		private Property maximumProperty = new Property(Xml.MaximumProperty, typeof(int), 5);
		private Property minimumProperty = new Property(Xml.MinimumProperty, typeof(int), 0);

		public NumberScaleItem()
		{
			Properties = new Property[]
			{
				questionProperty, 
				powerPointProperty,
				maximumProperty, 
				minimumProperty
			};
		}

		#region IItem Members

		public override void TestForErrors()
		{
			// Cleared first so that an item passing every check ends with a null report. The
			// checks run in a fixed order (truncation, characters, blank, equal ends), and only
			// the first failure is reported.
			ErrorReport = null;
			if (ContentForQuestionPanelWordpadInterfaceUnit.IsQuestionTruncated(Question))
			{
				ErrorReport = Resources.ValidationErrorQuestionTooLong;
			}
			else
			{
				// The static exclusions value is reset before validating because the same static
				// value is formatted into the error message below.
				MILATOR.Response.Wordpad.Interface.WordpadString.ValidateForDisplayExclusions = String.Empty;
				// A true result is treated as a failure, and the method returns at once so that
				// later checks cannot overwrite this message.
				if (MILATOR.Response.Wordpad.Interface.WordpadString.ValidateForDisplay(Question))
				{
					ErrorReport =
						String.Format(Resources.ValidationErrorBadCharacters,
							WordpadString.ValidateForDisplayExclusions);
					return;
				}
				if (String.IsNullOrWhiteSpace(Question))
				{
					ErrorReport = Resources.ValidationErrorNotBlank;
				}
				else if (ScaleMaximum == ScaleMinimum)
				{
					// Equal ends would give a single-position scale, because ScaleCount would be
					// 1.
					ErrorReport = Resources.ValidationErrorNumberScale;
				}
			}
		}

		public int ScaleMaximum
		{
			get { return (int)maximumProperty.Value; }
			set { maximumProperty.Value = value; }
		}

		public int ScaleMinimum
		{
			get { return (int)minimumProperty.Value; }
			set { minimumProperty.Value = value; }
		}

		public int ScaleDirection
		{
			// Returns +1 when the maximum is above the minimum and -1 otherwise; equal ends give
			// -1, but TestForErrors rejects them.
			get
			{
				if (ScaleMaximum > ScaleMinimum)
				{
					return 1;
				}
				else
				{
					return -1;
				}
			}
		}

		public int ScaleCount
		{
			get
			{
				// Counts both ends: max 5 and min 0 give 6, and so do max 0 and min 5.
				return Math.Abs(ScaleMaximum - ScaleMinimum) + 1;
			}
		}

		public override Type LinkedQuestionControlType
		{
			get { return typeof(NumberScaleQuestionControl); }
		}

		public override Type LinkedAnalyserType
		{
			get { return typeof(NumberScaleAnalyser); }
		}

		public override string ToString()
		{
			return Question;
		}

		public string ValueToString(int scaleValue)
		{
			// Walks from the minimum in ScaleDirection. With min 0 and max 5, index 2 gives "2";
			// with min 10 and max 1, index 3 gives 10 - 3 = "7".
			return (ScaleMinimum + scaleValue * ScaleDirection).ToString();
		}

		public override string QuestionTitle
		{
			get { return Resources.NumberScaleQuestionLabel; }
		}

		public override int ChoiceCount
		{
			get { return ScaleCount; }
		}

		public override int MarkableChoiceCount
		{
			get { return 1; }
		}

		public override string AnswerTitle
		{
			get { return Resources.ResultsPosition; }
		}

		public override string GetAnswerLabel(int index)
		{
			return AnswerTitle + " " + ValueToString(index);
		}

		public override string GetAnswerShortLabel(int index)
		{
			// Takes the first character of AnswerTitle, so AnswerTitle must be non-empty here, or
			// Substring(0, 1) throws.
			return AnswerTitle.Substring(0, 1) + ValueToString(index);
		}

		public override SumModeEnum ResponseDetailMode
		{
			get { return SumModeEnum.Number; }
		}

		public override int GetMarkScheme(int answerIndex)
		{
			// Every answer carries mark scheme 0.
			return 0;
		}

		public override string GetResponseDetail(Record[] records, int answerIndex)
		{
			// Index -1 is the "no answer" row: it reads "1" exactly when the player has no
			// records.
			if (answerIndex == -1)
			{
				if (records == null || records.Length == 0)
				{
					return "1";
				}
				else
				{
					return "0";
				}
			}
			if (records == null || records.Length == 0)
			{
				return "0";
			}
			// Only the first record is compared; it is cast to NumberScaleRecord and matched
			// against the answer index.
			if ((records[0] as NumberScaleRecord).ScaleValue != answerIndex)
			{
				return "0";
			}
			return "1";
		}

		public override bool IsExcelGraphable
		{
			get { return true; }
		}

		#endregion
	}
}
