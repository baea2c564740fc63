#!/usr/bin/env python3
# Rewrites src/Excluded.props: builds src/Game.csproj, leaves out every file that has an error, and
# builds again until the rest compiles. Each line keeps the first error as its reason.
# Usage (from the checkout): python3 tools/excluded.py
import re, subprocess, sys, os, html
root = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
props = os.path.join(root, 'src', 'Excluded.props')
rx = re.compile(r"^(?:.*?/)?src/([^(]+)\((\d+),\d+\): error (CS\d+): (.*?) \[")

def write(excl):
    lines = ['<Project>', '  <!-- Files not yet in the build, each with the first error that holds it back. -->', '  <ItemGroup>']
    for f in sorted(excl):
        lines.append('    <Compile Remove="%s" /><!-- %s -->' % (f, html.escape(excl[f], quote=False).replace('--', '- -')))
    lines += ['  </ItemGroup>', '</Project>', '']
    open(props, 'w').write('\n'.join(lines))

def build():
    r = subprocess.run(['dotnet', 'build', os.path.join(root, 'src', 'Game.csproj'), '-nologo', '-clp:ErrorsOnly',
                        '-p:TreatWarningsAsErrors=false'], capture_output=True, text=True)
    errs = {}
    for line in r.stdout.splitlines():
        m = rx.match(line.strip())
        if m and m.group(1) not in errs:
            errs[m.group(1)] = '%s: %s' % (m.group(3), re.sub(r' \(are you missing [^)]*\)', '', m.group(4)))
    return r.returncode, errs, r.stdout

excl = {}
write(excl)
for i in range(60):
    code, errs, out = build()
    print('pass %d: %d files with errors, %d left out' % (i, len(errs), len(excl)), flush=True)
    if code == 0: break
    if not errs:
        sys.stdout.write(out[-3000:]); sys.exit(1)
    excl.update(errs)
    write(excl)
