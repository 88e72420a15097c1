using System.IO;
using UnityEngine;
using Xunit;

// GlobalData and the engine stand-in are shared statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace nordevan.dev.hero50.tests
{
	// One short test for each job of ../shared/JOBS.md.
	public class JobTests
	{
		[Fact]
		public void SaveData()
		{
			Application.persistentDataPath = Directory.CreateTempSubdirectory("hero50").FullName;
			GlobalData.IsFirstPlay(false);
			GlobalData.IsSavedQueen(true);
			GlobalData.Sekaijunoha(7);
			Util.Save();
			// The next process starts from the defaults and loads the save.
			GlobalData.IsFirstPlay(true);
			GlobalData.IsSavedQueen(false);
			GlobalData.Sekaijunoha(0);
			Util.Load();
			Assert.False(GlobalData.IsFirstPlay());
			Assert.True(GlobalData.IsSavedQueen());
			Assert.Equal(7, GlobalData.Sekaijunoha());

			Util.Reset();
			Assert.True(ES2.Load<bool>("savedata.txt?tag=IsFirstPlay"));
			Assert.False(ES2.Load<bool>("savedata.txt?tag=IsSavedQueen"));
			Assert.Equal(0, ES2.Load<int>("savedata.txt?tag=Sekaijunoha"));
		}
	}
}
