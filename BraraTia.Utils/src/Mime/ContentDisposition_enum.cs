/*
 * Attachment is 0, so default(ContentDisposition_enum) is Attachment.
 */
namespace BraraTia.Utils.Mime 
{
	public enum ContentDisposition_enum
	{
		Unknown = 40 ,
        NotSpecified = 30,
        Attachment = 0,
        Inline = 1
	};
	
}
