# Stand-in for the deploy host's reset script: it resets nothing, it only says what it would do.
import sys
print("paso-reset-any: reset del paso %s" % sys.argv[1])
