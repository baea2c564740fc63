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

def readme(excl):
    path = os.path.join(root, 'README.md')
    text = open(path).read()
    a, b = '<!-- excluded:start -->', '<!-- excluded:end -->'
    if a not in text: return
    rows = ['', '%d files:' % len(excl), '']
    for f in sorted(excl):
        why = excl[f]
        name = re.search(r"'([^']+)'", why)
        rows.append('- `src/%s`: %s' % (f, why[len('kept out: '):] if why.startswith('kept out: ')
                                        else 'needs `%s`' % name.group(1) if name else why))
    text = text[:text.index(a) + len(a)] + '\n'.join(rows) + '\n' + text[text.index(b):]
    open(path, 'w').write(text)

# files left out on purpose (a second copy of a class, a file that can't compile) stay out: "kept out: why"
excl = {}
if os.path.exists(props):
    for m in re.finditer(r'<Compile Remove="([^"]+)" /><!-- (kept out: .*?) -->', open(props).read()):
        excl[m.group(1)] = html.unescape(m.group(2))
write(excl)
for i in range(60):
    code, errs, out = build()
    print('pass %d: %d files with errors, %d left out' % (i, len(errs), len(excl)), flush=True)
    if code == 0: break
    if not errs:
        sys.stdout.write(out[-3000:]); sys.exit(1)
    excl.update(errs)
    write(excl)
readme(excl)
