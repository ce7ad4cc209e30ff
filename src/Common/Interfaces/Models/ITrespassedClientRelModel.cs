/*
 * Describes a client's trespass record with its dates, reason and creation time, tagging each
 * displayed property with a label and a sort position from 1 to 7.
 */
using WelnoVo.Common.CustomAttributes;
using System;
using System.Xml.Serialization;

namespace WelnoVo.Common.Interfaces.Models {

	public interface ITrespassedClientRelModel {

		[PropertyDisplayName("ID")]
		[SortOrder(1)]
		int TrespassedClientRelID { get; set; }

		[PropertyDisplayName("Client ID")]
		[SortOrder(2)]
		int ClientID { get; set; }

		[PropertyDisplayName("Trespassed Start Date")]
		[SortOrder(3)]
		DateTime TrespassedStartDate { get; set; }

		[PropertyDisplayName("Trespassed End Date")]
		[SortOrder(4)]
		DateTime TrespassedEndDate { get; set; }

		[PropertyDisplayName("Trespassed Reason")]
		[SortOrder(5)]
		string Reason { get; set; }

		[PropertyDisplayName("Trespassed Re-Orientation Date")]
		[SortOrder(6)]
		DateTime? ReOrientationDate { get; set; }

		/// <summary>
		/// XmlSerializer skips this property, and it has no label or sort position.
		/// </summary>
		[XmlIgnore]
		[PropInfoIgnore]
		string ImagePath { get; set; }

		[PropertyDisplayName("System Create Date")]
		[SortOrder(7)]
		DateTime CreateDate { get; set; }

		/// <summary>
		/// Every class inherits ToString from object, so implementers meet this member even without
		/// overriding it.
		/// </summary>
		string ToString();

	}

}
