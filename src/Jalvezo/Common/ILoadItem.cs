/*
 * Contract for content that lists its download files and then loads under a lifetime, category and
 * priority, taking separate success and failure actions.
 */
using System;
using System.Collections.Generic;
using Peldaria;
using UnityEngine;
using Jalvezo.ModelManage;

namespace Jalvezo.Common {
	/// <summary>
	/// ILoadItemで読む
	/// </summary>
	public interface ILoadItem {
		List<string> GetDownloadFiles();
		void Load(Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Daughters.PriorityEnum priority, Action setStatusOnSuccess, Action setStatusOnFailure);
	}
}
