/*
 * Exceptions thrown by Image.Save, each overriding Message with fixed text: one when the target
 * path equals the source path, one when no JPEG encoder is found.
 */
using System;

namespace ImgLib
{
    public class ImgPathException : Exception
    {
        public override string Message
        {
            get 
            {
                return "Target image path is the asme as source image path.";
            }
        }
    }

    public class ImgCodecException : Exception
    {
        public override string Message
        {
            get
            {
                return "Codec is not istalled.";
            }
        }
    }
}
