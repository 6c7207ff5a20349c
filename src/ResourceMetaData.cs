/*
 * Describes one resource for data contract serialization: its relative path, MD5 text and
 * dependency list, written under the names path, md5 and deps in that order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

[DataContract(Namespace = "http://cdn.example/games/resource-meta-data/")]
internal class ResourceMetaData
{
	public ResourceMetaData()
	{
	}

	[DataMember(Name = "path", Order = 1)]
	public string RelativePath
	{
		get;
		set;
	}

	[DataMember(Name = "md5", Order = 2)]
	public string MD5
	{
		get;
		set;
	}

	[DataMember(Name = "deps", Order = 3)]
	public List<string> Dependencies
	{
		get;
		set;
	}
}
