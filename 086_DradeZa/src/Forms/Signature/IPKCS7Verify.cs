using Mirilix.Core.Utilities.Cryptography;

namespace DradeZa.Forms.Signature
{
}
