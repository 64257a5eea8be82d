namespace NetworkResources
{
	public enum ResourceScope
	{
		/// <summary>
		/// Values mirror the Win32 networking constants and are passed through as-is, so they must
		/// not be renumbered.
		/// </summary>
		RESOURCE_CONNECTED = 1,
		RESOURCE_GLOBALNET = 2,
		RESOURCE_REMEMBERED = 3,
		RESOURCE_RECENT = 4,
		RESOURCE_CONTEXT = 5
	}
	public enum ResourceType
	{
		RESOURCETYPE_ANY = 0,
		RESOURCETYPE_DISK = 1,
		RESOURCETYPE_PRINT = 2,
		RESOURCETYPE_RESERVED = 8
	}
	public enum ResourceUsage
	{
		RESOURCEUSAGE_ALL_RESOURCES = 0,
		RESOURCEUSAGE_CONNECTABLE = 1,
		RESOURCEUSAGE_CONTAINER = 2,
		RESOURCEUSAGE_NOLOCALDEVICE = 4,
		RESOURCEUSAGE_SIBLING = 8,
		RESOURCEUSAGE_ATTACHED = 16,
		/// <summary>
		/// Combination flag: 19 is CONNECTABLE | CONTAINER | ATTACHED (1 + 2 + 16).
		/// </summary>
		RESOURCEUSAGE_ALL = 19
	}
}
