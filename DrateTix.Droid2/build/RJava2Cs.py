#!/usr/bin/env python3
# Makes the Resource class from Resources/ with aapt, as Xamarin's designer does:
# aapt reads lower-cased copies of the files; fields get the files' own names back.
# usage: RJava2Cs.py <project dir> <work dir> <framework-res.apk> <out .cs>
import os, re, shutil, subprocess, sys

proj, work, framework, out = sys.argv[1:5]
res, gen = os.path.join(work, 'res'), os.path.join(work, 'gen')
shutil.rmtree(work, ignore_errors=True)
names = {}
for d in os.listdir(os.path.join(proj, 'Resources')):
    os.makedirs(os.path.join(res, d))
    for f in os.listdir(os.path.join(proj, 'Resources', d)):
        shutil.copy(os.path.join(proj, 'Resources', d, f), os.path.join(res, d, f.lower()))
        base = f.split('.')[0]
        names[(d.split('-')[0], base.lower())] = base
os.makedirs(gen)
subprocess.run(['aapt', 'package', '-m', '-J', gen, '-S', res, '-M', os.path.join(proj, 'Properties', 'AndroidManifest.xml'), '-I', framework], check=True)
rjava = open([os.path.join(r, f) for r, _, fs in os.walk(gen) for f in fs if f == 'R.java'][0]).read()
cs = ['// Made at build time by build/RJava2Cs.py from aapt\'s R.java.', 'namespace DrateTix.Droid2', '{', '    public partial class Resource', '    {']
for kind, body in re.findall(r'public static final class (\w+) \{(.*?)\n    \}', rjava, re.S):
    cs.append('        public static class %s' % (kind[0].upper() + kind[1:]))
    cs.append('        {')
    for name, value in re.findall(r'public static final int (\w+)=(0x[0-9a-f]+);', body):
        cs.append('            public const int %s = %s;' % (names.get((kind, name), name), value))
    cs.append('        }')
cs += ['    }', '}', '']
open(out, 'w').write('\n'.join(cs))
