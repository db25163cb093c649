/*
 * Wraps a RankType whose numeric value is the score needed to reach it and whose Description gives
 * its name. GetAllRanks builds a Rank for every enum value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

public class Rank
{
	/// <summary>
	/// Values rise by 1000 from Bronze5 to Diamond1, then jump to 35000 and 50000. Example: Gold3
	/// needs 13000 and is named gold_3.
	/// </summary>
	public enum RankType
	{
		[Description("unranked")]
		Unranked = 0,
		[Description("bronze_5")]
		Bronze5 = 1000,
		[Description("bronze_4")]
		Bronze4 = 2000,
		[Description("bronze_3")]
		Bronze3 = 3000,
		[Description("bronze_2")]
		Bronze2 = 4000,
		[Description("bronze_1")]
		Bronze1 = 5000,
		[Description("silver_5")]
		Silver5 = 6000,
		[Description("silver_4")]
		Silver4 = 7000,
		[Description("silver_3")]
		Silver3 = 8000,
		[Description("silver_2")]
		Silver2 = 9000,
		[Description("silver_1")]
		Silver1 = 10000,
		[Description("gold_5")]
		Gold5 = 11000,
		[Description("gold_4")]
		Gold4 = 12000,
		[Description("gold_3")]
		Gold3 = 13000,
		[Description("gold_2")]
		Gold2 = 14000,
		[Description("gold_1")]
		Gold1 = 15000,
		[Description("platinum_5")]
		Platinum5 = 16000,
		[Description("platinum_4")]
		Platinum4 = 17000,
		[Description("platinum_3")]
		Platinum3 = 18000,
		[Description("platinum_2")]
		Platinum2 = 19000,
		[Description("platinum_1")]
		Platinum1 = 20000,
		[Description("diamond_5")]
		Diamond5 = 21000,
		[Description("diamond_4")]
		Diamond4 = 22000,
		[Description("diamond_3")]
		Diamond3 = 23000,
		[Description("diamond_2")]
		Diamond2 = 24000,
		[Description("diamond_1")]
		Diamond1 = 25000,
		[Description("master")]
		Master = 35000,
		[Description("challenger")]
		Challenger = 50000
	}

	/// <summary>
	/// Gets name of rank from a description.
	/// For example if we had Challenger rank, it would return "challenger".
	/// </summary>
	public string RankName { get { return Helpers.ToDescription(Type);} }

	/// <summary>
	/// Gets required score to reach rank.
	/// </summary>
	public int RequiredScore { get { return (int)Type;} }

	/// <summary>
	/// Set only by the constructor.
	/// </summary>
	public RankType Type { get; private set; }

	public Rank(RankType type)
	{
		Type = type;
	}

	public static Rank[] GetAllRanks () {
		// Enum.GetValues sorts by underlying value, so the array runs from Unranked to Challenger.
		IList<Rank.RankType> list = Helpers.GetEnumValues<Rank.RankType>();
		Rank[] returnedValues = new Rank[list.Count];

		for (int i = 0; i < list.Count; i++) {
			returnedValues[i] = new Rank(list[i]);
		}

		return returnedValues;
	}
}
