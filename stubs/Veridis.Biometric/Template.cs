// Stand-in for the fingerprint reader's SDK: a template is the SHA-256 of the captured image,
// so only the same image matches; format and security level are not used.
using System.Linq;
using System.Security.Cryptography;

namespace Veridis.Biometric
{
    public class ComparisonResult
    {
        public bool Match { get; set; }
    }

    public class BiometricTemplate
    {
        public byte[] Buffer { get; private set; }

        public BiometricTemplate(BiometricSample _sample, BiometricTemplateFormat _format)
        {
            using (SHA256 sha = SHA256.Create())
            {
                Buffer = sha.ComputeHash(_sample.buffer);
            }
        }

        public BiometricTemplate(byte[] _buffer, BiometricTemplateFormat _format)
        {
            Buffer = _buffer;
        }

        public ComparisonResult CompareTo(BiometricTemplate _template, SecurityLevel _level)
        {
            return new ComparisonResult { Match = Buffer.SequenceEqual(_template.Buffer) };
        }
    }

    public class BiometricIdentification
    {
        private BiometricTemplate template;

        private SecurityLevel level;

        public BiometricIdentification(BiometricTemplate _template, SecurityLevel _level)
        {
            template = _template;
            level = _level;
        }

        public ComparisonResult CompareTo(BiometricTemplate _candidate)
        {
            return template.CompareTo(_candidate, level);
        }
    }

    // The merged template is the first sample's; each later one was checked against it.
    public class BiometricSampleMerge
    {
        private BiometricSample first;

        public BiometricSampleMerge(BiometricModality _modality)
        {
        }

        public void Add(BiometricSample _sample)
        {
            if (first == null)
            {
                first = _sample;
            }
        }

        public BiometricTemplate GetTemplate(BiometricTemplateFormat _format)
        {
            return new BiometricTemplate(first, _format);
        }
    }
}
