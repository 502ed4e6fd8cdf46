/*
 * Gives names to the one-byte descriptor tags found in MPEG-2 and DVB section data. DescrConst
 * holds the tags as Byte constants for comparing against a tag byte. DescrName repeats most of
 * them as enum members whose ToString yields the snake-case descriptor name. MaxDescrLength and
 * the user-defined bounds support length and range checks on a descriptor loop. Neither type holds
 * state, and every member is a compile-time constant.
 */
using System;

namespace TableDefinitions
{
	/// <summary>
	/// Serves only as a home for constants, and an instance carries no data. Const values are
	/// copied into calling assemblies at compile time, so changing a tag here takes effect
	/// elsewhere only after those assemblies are rebuilt.
	/// </summary>
	public struct DescrConst
	{
		/// <summary>
		/// A descriptor's length field is a single byte, so its body is at most 255 bytes. With the
		/// tag and length bytes added, one descriptor spans at most 257 bytes of a loop.
		/// </summary>
		public const int MaxDescrLength = 255;

		/* Table 2-45 ITU-T H.222.0 (1999) (E) */
		public const Byte VideoStream = 0x02;
		/// <summary>
		/// Each tag is a Byte, so it can be compared with a byte taken from section data without a
		/// cast, and it can label a case in a switch over that byte.
		/// </summary>
		public const Byte AudioStream = 0x03;
		public const Byte Hierarchy = 0x04;
		/// <summary>
		/// DescrName below has no member with this value, so (DescrName)0x05 prints as the number 5
		/// rather than a name. The same holds for FirstUserDefined and LastUserDefined.
		/// </summary>
		public const Byte Registration = 0x05;
		public const Byte DataStreamAllignment = 0x06;
		public const Byte TargetBackgroundGrid = 0x07;
		public const Byte VideoWindow = 0x08;
		/// <summary>
		/// Three CA-related tags are defined: CA at 0x09, CaIdentifer at 0x53 and CaSystem at 0x65.
		/// Each is a separate value, and none is an alias of another.
		/// </summary>
		public const Byte CA = 0x09;
		public const Byte ISO639Language = 0x0A;
		public const Byte SystemClock = 0x0B;
		public const Byte MultiplexBufferUtilization = 0x0C;
		public const Byte Copyright = 0x0D;
		public const Byte MaximumBitrate = 0x0E;
		public const Byte PrivateDataIndicator = 0x0F;
		public const Byte SmoothingBuffer = 0x10;
		public const Byte STD = 0x11;
		/// <summary>
		/// IBP closes the MPEG block. No constant is defined for 0x13 through 0x3F, so a tag in
		/// that gap matches neither a DescrConst value nor a DescrName member.
		/// </summary>
		public const Byte IBP = 0x12;
		/* Table continued after EN300468 14.1.1 */
		public const Byte NetworkName = 0x40;
		/// <summary>
		/// From NetworkName at 0x40 through Aac at 0x7C, every value has exactly one constant, 61
		/// in all. A tag anywhere in that run therefore resolves to a named constant.
		/// </summary>
		public const Byte ServiceList = 0x41;
		public const Byte Stuffing = 0x42;
		public const Byte SatelliteDeliverySystem = 0x43;
		public const Byte CableDeliverySystem = 0x44;
		public const Byte VbiData = 0x45;
		public const Byte VbiTeletext = 0x46;
		public const Byte BouquetName = 0x47;
		public const Byte Service = 0x48;
		public const Byte CountryAvailablity = 0x49;
		public const Byte Linkage = 0x4A;
		public const Byte NvodReference = 0x4B;
		public const Byte TimeShiftedService = 0x4C;
		public const Byte ShortEvent = 0x4D;
		public const Byte ExtendedEvent = 0x4E;
		public const Byte TimeShiftedEvent = 0x4F;
		public const Byte Component = 0x50;
		public const Byte Mosaic = 0x51;
		public const Byte StreamIdentifier = 0x52;
		public const Byte CaIdentifer = 0x53;
		public const Byte Content = 0x54;
		public const Byte ParentalRating = 0x55;
		public const Byte Teletext = 0x56;
		public const Byte Telephone = 0x57;
		public const Byte LocalTimeOffset = 0x58;
		public const Byte Subtitling = 0x59;
		public const Byte TerrestrialDeliverySystem = 0x5A;
		public const Byte MultilingualNetworkName = 0x5B;
		public const Byte MultilingualBouquetName = 0x5C;
		public const Byte MultilingualServiceName = 0x5D;
		public const Byte MultilingualComponent = 0x5E;
		public const Byte PrivateDataSpecifier = 0x5F;
		public const Byte ServiceMove = 0x60;
		public const Byte ShortSmoothingBuffer = 0x61;
		public const Byte FrequencyList = 0x62;
		public const Byte PartialTransportStream = 0x63;
		public const Byte DataBroadCast = 0x64;
		public const Byte CaSystem =  0x65;
		public const Byte DataBroadCastId = 0x66;
		public const Byte TransportStream = 0x67;
		public const Byte Dsng = 0x68;
		public const Byte Pdc = 0x69;
		public const Byte Ac3 = 0x6A;
		public const Byte AncillaryData = 0x6B;
		public const Byte CellList = 0x6C;
		public const Byte CellFrequencyLink = 0x6D;
		public const Byte AnnouncementSupport = 0x6E;
		public const Byte ApplicationSignalling = 0x6F;
		public const Byte ApplicationFieldData = 0x70;
		public const Byte ServiceIdentifier = 0x71;
		public const Byte ServiceAvailabilty = 0x72;
		public const Byte DefaultAuthority = 0x73;
		public const Byte RelatedContent = 0x74;
		public const Byte TvaId = 0x75;
		public const Byte ContentIdentifier = 0x76;
		public const Byte TimeSliceFecIdentifier = 0x77;
		public const Byte EcmRepetitionRate = 0x78;
		public const Byte S2SatelliteDeliverySystem = 0x79;
		public const Byte EnhancedAc3 = 0x7A;
		public const Byte Dts = 0x7B;
		/// <summary>
		/// Aac ends the contiguous run. 0x7D and 0x7E have no constants before Extension at 0x7F.
		/// </summary>
		public const Byte Aac = 0x7C;
		/*ETSI TS 102.323*/		 	
		public const Byte Extension = 0x7F;
        /* DVB-SI Documents A054r2_R8.B2.1-2003 Sep-30-2005 */
        public const Byte LogicalChannel = 0x83; /* Referenced in [EN 300 468] */

		/// <summary>
		/// The user-defined range runs inclusively from 0x80 to 0xFE, so the check is tag &gt;=
		/// FirstUserDefined &amp;&amp; tag &lt;= LastUserDefined. LogicalChannel (0x83) lies inside
		/// this range, so code that wants to name that tag must test for it before falling back to
		/// a generic user-defined branch.
		/// </summary>
		public const Byte FirstUserDefined = 0x80;
		/// <summary>
		/// 0xFF lies above this bound, so it counts neither as user-defined nor as any named tag.
		/// </summary>
		public const Byte LastUserDefined  = 0xfe;
    }

    /// <summary>
    /// The enum's underlying type is int, and its members take their values from DescrConst.
    /// Casting a tag byte such as (DescrName)0x4D gives short_event_descriptor, and ToString
    /// returns that member name. Enum.IsDefined tells whether a tag has a member; a cast of an
    /// unlisted tag still succeeds and keeps the raw number.
    /// </summary>
    public enum DescrName
    {
      /* ITU-T H.222.0 (1999) (E) Table 2-45 */
      video_stream_descriptor                 = DescrConst.VideoStream,
      audio_stream_descriptor                 = DescrConst.AudioStream,
      hierarchy_descriptor                    = DescrConst.Hierarchy,
      data_stream_allignment_descriptor       = DescrConst.DataStreamAllignment,
      target_background_grid_descriptor       = DescrConst.TargetBackgroundGrid,
      video_window_descriptor                 = DescrConst.VideoWindow,
      CA_descriptor                           = DescrConst.CA,
      ISO_639_language_descriptor             = DescrConst.ISO639Language,
      system_clock_descriptor                 = DescrConst.SystemClock,
      multiplex_buffer_tilization_descriptor  = DescrConst.MultiplexBufferUtilization,
      copyright_descriptor                    = DescrConst.Copyright,
      maximum_bitrate_descriptor              = DescrConst.MaximumBitrate,
      private_data_indicator_descriptor       = DescrConst.PrivateDataIndicator,
      smoothing_buffer_descriptor             = DescrConst.SmoothingBuffer,
      STD_descriptor                          = DescrConst.STD,
      IBP_descriptor                          = DescrConst.IBP,

      /* EN300468 section 6.2.9 Table continued after EN300468 14.1.1*/
      /* 40 - 4F - Related to the delivery system */
      network_name_descriptor		          = DescrConst.NetworkName,		 	 
      service_list_descriptor		          = DescrConst.ServiceList,		  
      stuffing_descriptor		      	      = DescrConst.Stuffing,
      satellite_delivery_system_descriptor    = DescrConst.SatelliteDeliverySystem,
      cable_delivery_system_descriptor		  = DescrConst.CableDeliverySystem,
      VBI_data_descriptor			          = DescrConst.VbiData,
      VBI_teletext_descriptor		          = DescrConst.VbiTeletext,
      bouquet_name_descriptor		          = DescrConst.BouquetName,
      service_descriptor		              = DescrConst.Service,
      country_availablity_descriptor	      = DescrConst.CountryAvailablity,
      linkage_descriptor		     	      = DescrConst.Linkage,
      NVOD_reference_descriptor	              = DescrConst.NvodReference,
      time_shifted_service_descriptor		  = DescrConst.TimeShiftedService,
	  
      /* 50 - 5F - Related to the services */
      short_event_descriptor	              = DescrConst.ShortEvent,
      extended_event_descriptor	              = DescrConst.ExtendedEvent,
      time_shifted_event_descriptor	          = DescrConst.TimeShiftedEvent,
      component_descriptor	                  = DescrConst.Component,
      mosaic_descriptor		                  = DescrConst.Mosaic,
      stream_identifier_descriptor	          = DescrConst.StreamIdentifier,
      CA_identifer_descriptor		          = DescrConst.CaIdentifer,
      content_descriptor		              = DescrConst.Content,
      parental_rating_descriptor	          = DescrConst.ParentalRating,
      teletext_descriptor		   	          = DescrConst.Teletext,
      telephone_descriptor		              = DescrConst.Telephone,
      local_time_offset_descriptor	          = DescrConst.LocalTimeOffset,
      subtitling_descriptor	  	              = DescrConst.Subtitling,
      terrestrial_delivery_system_descriptor  = DescrConst.TerrestrialDeliverySystem,
      multilingual_network_name_descriptor	  = DescrConst.MultilingualNetworkName,
      multilingual_bouquet_name_descriptor	  = DescrConst.MultilingualBouquetName,
      multilingual_service_name_descriptor	  = DescrConst.MultilingualServiceName,
      multilingual_component_descriptor		  = DescrConst.MultilingualComponent,
      private_data_specifier_descriptor       = DescrConst.PrivateDataSpecifier,
      service_move_descriptor		          = DescrConst.ServiceMove,
      short_smoothing_buffer_descriptor	      = DescrConst.ShortSmoothingBuffer,
      frequencyList_descriptor		          = DescrConst.FrequencyList,
      partial_transport_stream_descriptor	  = DescrConst.PartialTransportStream,
      data_broadcast_descriptor	              = DescrConst.DataBroadCast,
      CA_system_descriptor		              = DescrConst.CaSystem,
      data_broadcast_id_descriptor	          = DescrConst.DataBroadCastId,
      transport_stream_descriptor		      = DescrConst.TransportStream,
      DSNG_descriptor			              = DescrConst.Dsng,
      PDC_descriptor			              = DescrConst.Pdc,
      AC_3_descriptor			              = DescrConst.Ac3,
      ancillary_data_descriptor		          = DescrConst.AncillaryData,
      
      cell_list_descriptor	                  = DescrConst.CellList,
      cell_frequency_link_descriptor	      = DescrConst.CellFrequencyLink,
      announcement_support_descriptor		  = DescrConst.AnnouncementSupport,
      application_signalling_descriptor	      = DescrConst.ApplicationSignalling,
      application_field_data_descriptor	      = DescrConst.ApplicationFieldData,
      service_identifier_descriptor			  = DescrConst.ServiceIdentifier,
	  service_availabilty_descriptor		  = DescrConst.ServiceAvailabilty,
	  default_authority_descriptor		      = DescrConst.DefaultAuthority,
	  related_content_descriptor		      = DescrConst.RelatedContent,
	  TVA_id_descriptor						  = DescrConst.TvaId,
	  content_identifier_descriptor			  = DescrConst.ContentIdentifier,
	  time_slice_fec_identifier_descriptor 	  = DescrConst.TimeSliceFecIdentifier,
	  ECM_repetition_rate_descriptor 		  = DescrConst.EcmRepetitionRate,
	  S2_satellite_delivery_system_descriptor = DescrConst.S2SatelliteDeliverySystem,
	  enhanced_AC_3_descriptor		          = DescrConst.EnhancedAc3,
	  DTS_descriptor						  = DescrConst.Dts,
	  AAC_descriptor						  = DescrConst.Aac,

	  /* ETSI TS 102.323*/
	  
	  extension_descriptor		              = DescrConst.Extension,

      /// <summary>
      /// This is the only member taken from the user-defined range. Its value 0x83 is the highest
      /// here, above extension_descriptor at 0x7F.
      /// </summary>
      logical_channel_descriptor              = DescrConst.LogicalChannel
    }
}
