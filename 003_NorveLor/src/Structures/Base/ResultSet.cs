/*
 * Groups Result objects into one list that starts empty, so callers can add to it without a null
 * check.
 */
using NorveLor.Meters.MPI.MPI530;
using System.Collections.Generic;

namespace NorveLor.Structures.Base
{
	public class ResultSet
	{
		private List<Result> _results;
		public List<Result> Results { get => _results; set => _results = value; }

		public ResultSet()
		{
			_results = new List<Result>();
		}
	}
}
