/*
 * Carries counts and storage figures for one project and its account as plain get/set pairs, with
 * no checks and no computed values, so a reader gets back exactly what a caller stored.
 */
namespace Mirilix.Windows.Tabs.Studio.DataTransferObjects;

public class ProjectStatisticsDTO
{
	private int _totalFilesInProject;

	private int _totalFoldersInProject;

	private long _totalDiskSpaceUsedInAccount;

	private long _totalDiskSpaceUsedInProject;

	/// <summary>
	/// The member total is held as a long, unlike the int file and folder counts, so any value
	/// copied into those two must fit in an int.
	/// </summary>
	private long _totalMembersInProject;

	private long _diskSpaceCapacityInAccount;

	private long _diskSpaceCapacityInProject;

	/// <summary>
	/// Both quota flags start false, so an object that was never filled reports no storage quota
	/// for the account or the project, while the capacity fields read 0.
	/// </summary>
	private bool _accountHasStorageQuota = false;

	private bool _projectHasStorageQuota = false;

	public int TotalFilesInProject
	{
		get
		{
			return _totalFilesInProject;
		}
		set
		{
			_totalFilesInProject = value;
		}
	}

	public int TotalFoldersInProject
	{
		get
		{
			return _totalFoldersInProject;
		}
		set
		{
			_totalFoldersInProject = value;
		}
	}

	public long TotalDiskSpaceUsedInAccount
	{
		get
		{
			return _totalDiskSpaceUsedInAccount;
		}
		set
		{
			_totalDiskSpaceUsedInAccount = value;
		}
	}

	public long TotalDiskSpaceUsedInProject
	{
		get
		{
			return _totalDiskSpaceUsedInProject;
		}
		set
		{
			_totalDiskSpaceUsedInProject = value;
		}
	}

	public long TotalMembersInProject
	{
		get
		{
			return _totalMembersInProject;
		}
		set
		{
			_totalMembersInProject = value;
		}
	}

	public long DiskSpaceCapacityInAccount
	{
		get
		{
			return _diskSpaceCapacityInAccount;
		}
		set
		{
			_diskSpaceCapacityInAccount = value;
		}
	}

	public long DiskSpaceCapacityInProject
	{
		get
		{
			return _diskSpaceCapacityInProject;
		}
		set
		{
			_diskSpaceCapacityInProject = value;
		}
	}

	public bool AccountHasStorageQuota
	{
		get
		{
			return _accountHasStorageQuota;
		}
		set
		{
			_accountHasStorageQuota = value;
		}
	}

	public bool ProjectHasStorageQuota
	{
		get
		{
			return _projectHasStorageQuota;
		}
		set
		{
			_projectHasStorageQuota = value;
		}
	}
}
